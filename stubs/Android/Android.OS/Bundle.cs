// Stand-in for Android.OS.Bundle (Mono.Android): the saved state handed to OnCreate; this phone never saves any, so it is always null or empty.
namespace Android.OS
{
    public sealed class Bundle
    {
    }
}
