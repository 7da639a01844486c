// Stand-in for GoogleCast (not served by any registry here): there is no Chromecast on this machine, so the device finder finds none and
// connecting to a receiver fails; a media channel only loads media on a connected sender.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GoogleCast.Channels;
using GoogleCast.Models.Media;

namespace GoogleCast
{
    public interface IReceiver
    {
        string FriendlyName { get; }
    }

    public class DeviceLocator
    {
        // There is no Chromecast here: the search ends with an empty list.
        public Task<IEnumerable<IReceiver>> FindReceiversAsync() =>
            Task.FromResult<IEnumerable<IReceiver>>(new List<IReceiver>());
    }

    public class Sender
    {
        // The receiver a connection reached; no connection succeeds here, so it stays null.
        internal IReceiver Receiver { get; private set; }

        public Task ConnectAsync(IReceiver receiver)
        {
            if (receiver == null)
                throw new ArgumentNullException(nameof(receiver));
            // DeviceLocator finds no receiver on this machine, so none can be reached.
            throw new InvalidOperationException($"Cannot connect to {receiver.FriendlyName}: no Chromecast is reachable.");
        }

        public T GetChannel<T>() where T : class
        {
            if (typeof(T) == typeof(IMediaChannel))
                return (T)(object)new MediaChannel(this);
            throw new ArgumentException($"No channel of type {typeof(T).Name}.");
        }

        public Task LaunchAsync(IMediaChannel channel)
        {
            if (Receiver == null)
                throw new InvalidOperationException("The sender is not connected to a receiver.");
            return Task.CompletedTask;
        }
    }
}

namespace GoogleCast.Channels
{
    public interface IMediaChannel
    {
        Task<MediaStatus> LoadAsync(MediaInformation media);
        Task<MediaStatus> StopAsync();
    }

    class MediaChannel : IMediaChannel
    {
        readonly Sender sender;
        MediaStatus status;

        public MediaChannel(Sender sender) => this.sender = sender;

        public Task<MediaStatus> LoadAsync(MediaInformation media)
        {
            if (sender.Receiver == null)
                throw new InvalidOperationException("The sender is not connected to a receiver.");
            status = new MediaStatus { Media = media };
            return Task.FromResult(status);
        }

        // Stopping forgets the loaded media; with nothing loaded there is nothing to stop.
        public Task<MediaStatus> StopAsync()
        {
            var stopped = status;
            status = null;
            return Task.FromResult(stopped);
        }
    }
}

namespace GoogleCast.Models.Media
{
    public class MediaInformation
    {
        public string ContentId { get; set; }
    }

    public class MediaStatus
    {
        public MediaInformation Media { get; set; }
    }
}
