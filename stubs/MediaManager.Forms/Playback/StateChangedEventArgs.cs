// Stand-in for MediaManager's StateChangedEventArgs: the player's new state.
using System;
using MediaManager.Player;

namespace MediaManager.Playback
{
    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(MediaPlayerState state)
        {
            State = state;
        }

        public MediaPlayerState State { get; }
    }
}
