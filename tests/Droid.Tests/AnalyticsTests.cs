using System.Reflection;
using Java.Interop;
using Mixpanel.Android.MpMetrics;
using Xunit;

namespace Droid.Tests
{
    public class AnalyticsTests
    {
        [Fact]
        public void MixpanelJavaNamesResolveToTheirManagedTypesOnceRegistered()
        {
            // What the host does at start for each loaded assembly.
            typeof(MixpanelAPI).Assembly.GetType("Java.Interop.__TypeRegistrations")
                .GetMethod("RegisterPackages", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);

            Assert.Equal(typeof(MixpanelAPI), TypeManager.GetJavaToManagedType("com/mixpanel/android/mpmetrics/MixpanelAPI"));
            Assert.Equal(typeof(MixpanelAPI.PeopleImpl), TypeManager.GetJavaToManagedType("com/mixpanel/android/mpmetrics/MixpanelAPI$PeopleImpl"));
            Assert.Null(TypeManager.GetJavaToManagedType("com/mixpanel/android/mpmetrics/MixpanelAPI$Unknown"));
        }
    }
}
