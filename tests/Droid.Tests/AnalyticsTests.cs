using System.Linq;
using System.Threading.Tasks;
using Android.Runtime;
using Droid.Tests.Harness;
using Java.Interop;
using Mixpanel.Android.MpMetrics;
using Xunit;

namespace Droid.Tests
{
    public class AnalyticsTests
    {
        [Fact]
        public async Task LaunchEventReachesMiraTraAsARecordCall()
        {
            int before;
            lock (JNIEnv.Calls) before = JNIEnv.Calls.Count;
            using var app = DroidHarness.Start();

            await DroidHarness.WaitUntil(() =>
            {
                lock (JNIEnv.Calls)
                    return JNIEnv.Calls.Skip(before).Any(c => c.Class == "com/miratra/sdk/MiraTraAPI" && c.Method == "record" && (string)c.Arguments[0] == "AppLaunch");
            });
        }

        [Fact]
        public void MixpanelJavaNamesResolveToTheirManagedTypesAfterStart()
        {
            using var app = DroidHarness.Start();

            Assert.Equal(typeof(MixpanelAPI), TypeManager.GetJavaToManagedType("com/mixpanel/android/mpmetrics/MixpanelAPI"));
            Assert.Equal(typeof(MixpanelAPI.PeopleImpl), TypeManager.GetJavaToManagedType("com/mixpanel/android/mpmetrics/MixpanelAPI$PeopleImpl"));
            Assert.Null(TypeManager.GetJavaToManagedType("com/mixpanel/android/mpmetrics/MixpanelAPI$Unknown"));
        }
    }
}
