// Stand-in for FFImageLoading.Forms.Platform.CachedImageRenderer (Android half of FFImageLoading.Forms): Init records the renderer choice; CachedImage shows as a plain Image here.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static bool IsInitialized { get; private set; }

        public static bool? EnableFastRenderer { get; private set; }

        public static void Init(bool? enableFastRenderer)
        {
            EnableFastRenderer = enableFastRenderer;
            IsInitialized = true;
        }
    }
}
