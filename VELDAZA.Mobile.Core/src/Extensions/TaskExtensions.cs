/*
 * Reports a task that has already faulted by publishing each inner exception as an error-reporting
 * message through the resolved messenger. The check reads IsFaulted at call time, so a task still
 * running is ignored. Handle returning true marks every exception handled, so nothing is rethrown.
 */
using VELDAZA.Mobile.Core.Messages;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System.Threading.Tasks;

namespace VELDAZA.Mobile.Core.Extensions
{
    public static class TaskExtensions
    {
        public static void LogIfFailed(this Task task)
        {
            if(task.IsFaulted)
            {
                var messenger = Mvx.Resolve<IMvxMessenger>();
                task.Exception.Handle(ex =>
                {
                    messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(task, ex));
                    return true;
                });
            }
        }        
    }
}
