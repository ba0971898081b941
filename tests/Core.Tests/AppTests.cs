/*
 * Drives App's handlers for network indicator, error and popup messages through the real MvvmCross
 * messenger. IUserInteraction is replaced by a DispatchProxy that records the name of each method
 * called on it. Each test gets a fresh IoC container and App, and App's static call counter is
 * reset by reflection before App is built. The first test checks the indicator hides only when
 * open calls fall back to zero. The second forces a garbage collection before publishing, so it
 * passes only if App keeps its subscriptions alive.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.IoC;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.Messages.Api;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Services;
using Xunit;

namespace Core.Tests
{
    /// <summary>App's message handlers: the network indicator stays up until the last call ends.</summary>
    public class AppTests : IDisposable
    {
        public class UiCalls : DispatchProxy
        {
            public ConcurrentQueue<string> Calls { get; } = new ConcurrentQueue<string>();

            /// <summary>
            /// Only the method name is kept, so tests can check which methods ran and in what
            /// order, but not with what arguments.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args)
            {
                Calls.Enqueue(method.Name);
                return null;
            }
        }

        private readonly IUserInteraction _ui = DispatchProxy.Create<IUserInteraction, UiCalls>();
        private readonly App _app;
        private readonly IMvxMessenger _messenger;

        public AppTests()
        {
            // Clears the singletons and container an earlier test left, so Resolve gives this
            // test's messenger and proxy.
            MvxSingleton.ClearAllSingletons();
            MvxSimpleIoCContainer.Initialize();
            MvvmCross.Plugins.Messenger.PluginLoader.Instance.EnsureLoaded();
            Mvx.RegisterSingleton(_ui);
            // The count is shared by every App; earlier tests may have left calls open.
            typeof(App).GetField("_callCounter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            _app = new App();
            _app.Initialize();
            _messenger = Mvx.Resolve<IMvxMessenger>();
        }

        /// <summary>
        /// The cast goes through object to reach the proxy instance behind the interface.
        /// </summary>
        private int Hides => ((UiCalls)(object)_ui).Calls.Count(c => c == nameof(IUserInteraction.HideNetworkIndicator));

        [Fact]
        public void TheIndicatorHidesWhenTheLastCallEndsAndAnExtraEndDoesNotUnbalanceIt()
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            // Two shows and then one hide leave one call open, so nothing is hidden yet; the
            // second hide brings the count to zero.
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            Assert.Equal(0, Hides);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            Assert.Equal(1, Hides);

            // The expected 3 is made of three hides: the earlier one, one from this unmatched
            // hide, and one when the following show and hide bring the count back to zero.
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            Assert.Equal(3, Hides);
        }

        [Fact]
        public void ErrorsAndPopupsReachTheUserWhileTheAppHoldsItsTokens()
        {
            // Collecting first removes any subscription held only weakly, so the alert and toast
            // arrive only if App holds its tokens.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            _messenger.Publish(new ErrorRaisedMessage(this, "Sorry", "It failed"));
            _messenger.Publish(new ShowPopupMessage(this) { Message = "Saved" });

            // ErrorRaisedMessage becomes an Alert and ShowPopupMessage a Toast, in the order they
            // were published.
            Assert.Equal(new[] { "Alert", "Toast" }, ((UiCalls)(object)_ui).Calls);
        }

        /// <summary>
        /// Keeps the App reachable until each test ends, so the forced collection cannot take it
        /// early.
        /// </summary>
        public void Dispose() => GC.KeepAlive(_app);
    }
}
