// Stand-in for Android.Runtime's GeneratedEnumAttribute and ResourceIdManager (Mono.Android), as MainActivity and Resource.Designer use them.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        /// <summary>On Android this copies library resource ids into the app's Resource class; here no library brings resources, so it only notes that it ran.</summary>
        public static bool IdsUpdated { get; private set; }

        public static void UpdateIdValues()
        {
            IdsUpdated = true;
        }
    }
}
