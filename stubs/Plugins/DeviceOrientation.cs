// Stand-in for Plugin.DeviceOrientation (not served by any registry here): the phone starts upright; locking it to another orientation turns it
// and writes "[orientation] Landscape|Portrait" (what the phone did).
using System.Diagnostics;
using Plugin.DeviceOrientation.Abstractions;

namespace Plugin.DeviceOrientation.Abstractions
{
    public enum DeviceOrientations
    {
        Portrait,
        Landscape,
    }

    public interface IDeviceOrientation
    {
        void LockOrientation(DeviceOrientations orientation);
    }
}

namespace Plugin.DeviceOrientation
{
    public static class CrossDeviceOrientation
    {
        public static IDeviceOrientation Current { get; } = new DeviceOrientationImplementation();
    }

    class DeviceOrientationImplementation : IDeviceOrientation
    {
        DeviceOrientations orientation = DeviceOrientations.Portrait;

        public void LockOrientation(DeviceOrientations orientation)
        {
            if (this.orientation == orientation)
                return;
            this.orientation = orientation;
            Trace.WriteLine($"[orientation] {orientation}");
        }
    }
}
