// Stand-in for Xamarin.Essentials: the Android stand-in (Platform.Init) fills AppInfo through its internal setters.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Android")]
