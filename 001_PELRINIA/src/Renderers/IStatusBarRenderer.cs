/*
 * Lets shared code ask for a status bar colour without knowing how it is applied.
 */
using Xamarin.Forms;

namespace PELRINIA.Renderers
{
    public interface IStatusBarRenderer
    {
        void SetStatusBarColor(Xamarin.Forms.Color color);
    }
}
