// Stand-in for MediaManager's queue: the items handed to the player and the one playing.
using System.Collections.Generic;
using MediaManager.Library;

namespace MediaManager.Queue
{
    internal sealed class MediaQueue
    {
        readonly List<IMediaItem> items = new List<IMediaItem>();

        public IMediaItem Current { get; set; }

        public void Add(IMediaItem item)
        {
            if (!items.Contains(item))
                items.Add(item);
        }

        public void Clear()
        {
            items.Clear();
            Current = null;
        }
    }
}
