// Core test harness. Runs stubs/Server in-process on a free loopback port, points the app at it
// (VELDAZA_SERVER_URL) and boots VELDAZA.Mobile.Core.App through the MvvmCross setup order, with
// the doubles of Doubles.cs standing for the platform services.
//
//   using var h = await CoreHarness.StartAsync();          // fresh server state, fresh IoC
//   await h.SignInAsync();                                  // as CoreHarness.Email / Password
//   var vm = h.Load<FundraisingViewModel>(new { pageShortName = "jane-runs-london" });
//   h.Resolve<IFundraisingService>() ... ; h.Ui.Alerts, h.Ui.Toasts, h.Ui.ConfirmAnswer = false;
//   h.Dispatcher.Shown (requests the view models showed), h.Dispatcher.Closed; h.Facebook.SignIn(...)
//   await CoreHarness.WaitUntil(() => vm.SomethingLoaded);   // for work started without await
//   await h.Quiet();                                        // until the app's requests have run their course
//   h.Answer = async context => ...;                        // answers a request in the server's place
//
// Tests run one at a time (the IoC is static), see the attribute below.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Core.Tests.Harness
{
    public sealed class CoreHarness : IDisposable
    {
        /// <summary>The seeded account with pages, donations and a crowdfunding page (see stubs/Server/seed.json).</summary>
        public const string Email = "jane.doe@example.com";
        public const string Password = "Passw0rd!";

        public string ServerUrl { get; private set; }
        public TestUserInteraction Ui { get; } = new TestUserInteraction();
        public TestViewDispatcher Dispatcher { get; private set; }
        public TestFacebookService Facebook { get; } = new TestFacebookService();
        public InMemorySecureStorage SecureStorage { get; } = new InMemorySecureStorage();
        public TestPlatform Platform { get; } = new TestPlatform();
        /// <summary>When set, sees each request first and answers it in the server's place when it returns true.</summary>
        public Func<Microsoft.AspNetCore.Http.HttpContext, Task<bool>> Answer { get; set; }
        private WebApplication _server;
        private int _requests;
        private long _lastRequestEnd;

        /// <summary>Starts the server (unless withServer is false: then the app points at a closed port) and boots the app.</summary>
        public static async Task<CoreHarness> StartAsync(bool withServer = true)
        {
            var harness = new CoreHarness { ServerUrl = "http://127.0.0.1:" + FreePort() };
            if (withServer)
            {
                harness._server = LocalServer.ServerApp.Build(harness.ServerUrl);
                harness._server.Use(async (context, next) =>
                {
                    Interlocked.Increment(ref harness._requests);
                    try { if (harness.Answer == null || !await harness.Answer(context)) await next(); }
                    finally { harness._lastRequestEnd = Environment.TickCount64; Interlocked.Decrement(ref harness._requests); }
                });
                await harness._server.StartAsync();
            }
            Environment.SetEnvironmentVariable("VELDAZA_SERVER_URL", harness.ServerUrl);
            new TestSetup(harness).Initialize();
            return harness;
        }

        public T Resolve<T>() where T : class => Mvx.Resolve<T>();

        /// <summary>Signs in through the app's AuthenticationService and loads the account, as the login screen does.</summary>
        public async Task SignInAsync(string email = Email, string password = Password)
        {
            var auth = await Resolve<IAuthenticationService>().AuthenticateAsync(email, password);
            if (!auth.Success || !auth.Data.Authorized) throw new InvalidOperationException("Sign-in failed: " + auth.ErrorText);
            await Resolve<IAccountService>().GetAccountAsync();
        }

        /// <summary>Builds a view model as the app's loader does: IoC, Init with these values by name, Start.</summary>
        public T Load<T>(object values = null) where T : IMvxViewModel
        {
            var data = values as IDictionary<string, string> ?? values?.GetType().GetProperties()
                .ToDictionary(p => p.Name, p => Convert.ToString(p.GetValue(values), System.Globalization.CultureInfo.InvariantCulture));
            return (T)Load(new MvxViewModelRequest(typeof(T), new MvxBundle(data), null, MvxRequestedBy.UserAction));
        }

        public IMvxViewModel Load(MvxViewModelRequest request) => Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);

        /// <summary>Waits (up to 10 s) for work the app started without awaiting, such as an async command.</summary>
        public static async Task WaitUntil(Func<bool> condition)
        {
            for (var waited = 0; !condition(); waited += 20)
            {
                if (waited > 10000) throw new TimeoutException("The condition did not come true.");
                await Task.Delay(20);
            }
        }

        /// <summary>Waits (up to 5 s) until the app's requests have been quiet for a while: the work they started has run its course.</summary>
        public async Task Quiet()
        {
            for (var waited = 0; waited < 5000 && !IsQuiet(); waited += 20)
                await Task.Delay(20);
        }

        private bool IsQuiet() => _requests == 0 && Environment.TickCount64 - _lastRequestEnd >= 200;

        /// <summary>Ends once the app's requests have been quiet for a while, so its work left running does not reach the next test.</summary>
        public void Dispose()
        {
            for (var waited = 0; _server != null && waited < 5000 && !IsQuiet(); waited += 20)
                Thread.Sleep(20);
            _server?.StopAsync().Wait();
            Platform.Dispose();
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>The app's setup order; first chance registers what the Droid setup would, as doubles.</summary>
        private class TestSetup : MvxSetup
        {
            private readonly CoreHarness _harness;

            public TestSetup(CoreHarness harness)
            {
                _harness = harness;
            }

            protected override IMvxApplication CreateApp() => new App();

            protected override IMvxViewDispatcher CreateViewDispatcher() => _harness.Dispatcher = new TestViewDispatcher();

            protected override void InitializeFirstChance()
            {
                var platform = _harness.Platform;
                Mvx.RegisterSingleton<IUserInteraction>(_harness.Ui);
                Mvx.RegisterSingleton<IFacebookService>(_harness.Facebook);
                Mvx.RegisterSingleton<ISecureStorageService>(_harness.SecureStorage);
                Mvx.RegisterType<ISerializationHelper, SerializationHelper>();
                Mvx.RegisterSingleton<ISQLite>(platform);
                Mvx.RegisterSingleton<IWebAuthenticationService>(platform);
                Mvx.RegisterSingleton<IBrowserService>(platform);
                Mvx.RegisterSingleton<IFileSystemService>(platform);
                Mvx.RegisterSingleton<INotificationsRegistrationService>(platform);
                Mvx.RegisterSingleton<IPlatformWrapper>(platform);
                Mvx.RegisterSingleton<IMixPanelService>(platform);
                Mvx.RegisterSingleton<IRateAppService>(platform);
                Mvx.RegisterSingleton<ILocaleService>(platform);
                Mvx.RegisterSingleton<ILocalSearchIndexerService>(platform);
                Mvx.RegisterSingleton<IAppPlatformConfigurationSettings>(platform);
                Mvx.LazyConstructAndRegisterSingleton<IAppInfoService, TestAppInfoService>();
            }

            protected override void InitializeLastChance()
            {
                Mvx.Resolve<IAnalyticsService>().Initialize(new List<IAnalyticsProvider>());
            }
        }
    }
}
