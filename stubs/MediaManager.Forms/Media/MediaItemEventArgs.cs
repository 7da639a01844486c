// Stand-in for MediaManager's MediaItemEventArgs (the app's handlers read nothing from it).
using System;

namespace MediaManager.Media
{
    public class MediaItemEventArgs : EventArgs
    {
    }
}
