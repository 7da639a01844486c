// Stand-in for Xamarin.CommunityToolkit: the namespaces the XAML prefix xct: (http://xamarin.com/schemas/2020/toolkit) reaches.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Effects")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]
