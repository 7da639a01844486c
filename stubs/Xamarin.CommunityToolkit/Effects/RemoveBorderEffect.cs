// Stand-in for Xamarin.CommunityToolkit's RemoveBorderEffect: removes an Entry's underline on the phone; no platform effect is registered here.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Effects
{
    public class RemoveBorderEffect : RoutingEffect
    {
        public RemoveBorderEffect() : base("Xamarin.CommunityToolkit.Effects.RemoveBorderEffect")
        {
        }
    }
}
