// Stand-in for Xamarin.Essentials' FeatureNotSupportedException, which the app catches around Email/Sms/Browser (the stand-in device supports them all and never throws it).
using System;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
    }
}
