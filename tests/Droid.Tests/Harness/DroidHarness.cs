// Droid test harness: the app as the example starts it, against stubs/Server run in-process.
//
//   using var app = DroidHarness.Start();                          // signed out: GetStartedView
//   using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password); // signed in before:
//                                                     // the app's token and local user are stored
//   var home = await app.WaitFor<TabbedHomeView>();                 // the activity, once on top
//   app.Click(Resource.Id.getStartedLoginButton);                   // a view of the top activity
//   await app.SignInAsync(email, password);                         // through GetStarted and LoginView
//   FacebookSdk.SetDeviceUser("10001", "sam.lee@example.com");      // the Facebook stand-in's user
//   AndroidHost.Screens / Dialogs / Urls / Notifications; app.Answered (the server's requests and statuses)
//   AndroidHost.DeliverPushMessage(from, data); AndroidHost.PressHome(); DroidHarness.WaitUntil(() => ...)
//   await app.Quiet();                                             // the app's requests have settled
//
// Each Start is a fresh launch: a new server with the seed's state on a free loopback port
// (VELDAZA_SERVER_URL), a new data folder (AndroidHost.DataDirectory), no Facebook user, the app's
// Setup (a fresh IoC, as in a new process: MvvmCross runs Setup itself only once per process),
// optionally a sign-in through the app's AuthenticationService, then AndroidHost.Start().
// Tests run one at a time (the host is static), see the attribute below.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Views.InputMethods;
using Android.Widget;
using Microsoft.AspNetCore.Builder;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Droid;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Droid.Tests.Harness
{
    public sealed class DroidHarness : IDisposable
    {
        /// <summary>The seeded account with pages and donations (stubs/Server/seed.json).</summary>
        public const string Email = "jane.doe@example.com";
        public const string Password = "Passw0rd!";

        private WebApplication _server;
        private int _requests;
        private long _lastRequestEnd;

        public string ServerUrl { get; private set; }

        private readonly System.Collections.Generic.List<string> _answered = new System.Collections.Generic.List<string>();
        /// <summary>The requests the server has answered, as "POST /v1/notifications/7/receipt 204".</summary>
        public string[] Answered { get { lock (_answered) return _answered.ToArray(); } }

        public static DroidHarness Start(string signInEmail = null, string signInPassword = null)
        {
            var harness = new DroidHarness { ServerUrl = "http://127.0.0.1:" + FreePort() };
            harness._server = LocalServer.ServerApp.Build(harness.ServerUrl);
            harness._server.Use(async (context, next) =>
            {
                Interlocked.Increment(ref harness._requests);
                try { await next(); }
                finally
                {
                    lock (harness._answered) harness._answered.Add(context.Request.Method + " " + context.Request.Path + " " + context.Response.StatusCode);
                    harness._lastRequestEnd = Environment.TickCount64; Interlocked.Decrement(ref harness._requests);
                }
            });
            harness._server.StartAsync().Wait();
            Environment.SetEnvironmentVariable("VELDAZA_SERVER_URL", harness.ServerUrl);
            AndroidHost.DataDirectory = Directory.CreateTempSubdirectory("droid-tests").FullName;
            FacebookSdk.SetDeviceUser(null, null);
            LoginManager.Instance.LogOut();
            // What a new process does (MvvmCross runs Setup itself only at the first launch).
            new Setup(AndroidHost.Application ?? new Android.Content.ContextWrapper()).Initialize();
            if (signInEmail != null)
            {
                var auth = Mvx.Resolve<IAuthenticationService>().AuthenticateAsync(signInEmail, signInPassword).Result;
                if (!auth.Success || !auth.Data.Authorized) throw new InvalidOperationException("Sign-in failed: " + auth.ErrorText);
            }
            AndroidHost.Start();
            return harness;
        }

        public Activity Current => AndroidHost.CurrentActivity;

        /// <summary>Waits (up to 10 s) until an activity of type T is on top.</summary>
        public async Task<T> WaitFor<T>() where T : Activity
        {
            await WaitUntil(() => Current is T);
            return (T)Current;
        }

        public void Click(int id) => Current.FindViewById(id).PerformClick();

        /// <summary>As a user: Log in on the get-started screen, then e-mail and password on the log-in screen.</summary>
        public async Task SignInAsync(string email, string password)
        {
            Click(Resource.Id.getStartedLoginButton);
            var login = await WaitFor<VELDAZA.Mobile.Droid.Views.LoginView>();
            var emailField = login.FindViewById<EditText>(Resource.Id.loginEmailField);
            emailField.Text = email;
            emailField.OnEditorAction(ImeAction.Next);
            var passwordField = login.FindViewById<EditText>(Resource.Id.loginPasswordField);
            await WaitUntil(() => passwordField.Visibility == Android.Views.ViewStates.Visible);
            passwordField.Text = password;
            passwordField.OnEditorAction(ImeAction.Go);
        }

        /// <summary>Waits (up to 10 s) for work the app started without awaiting.</summary>
        public static async Task WaitUntil(Func<bool> condition)
        {
            for (var waited = 0; !condition(); waited += 20)
            {
                if (waited > 10000) throw new TimeoutException("The condition did not come true; screens: " + string.Join(", ", AndroidHost.Screens));
                await Task.Delay(20);
            }
        }

        /// <summary>Waits (up to 10 s) until the app's requests to the server have been quiet for a while: the work they started has run its course.</summary>
        public async Task Quiet()
        {
            for (var waited = 0; waited < 10000 && !IsQuiet(500); waited += 20)
                await Task.Delay(20);
        }

        private bool IsQuiet(int forMilliseconds) => _requests == 0 && Environment.TickCount64 - _lastRequestEnd >= forMilliseconds;

        /// <summary>Ends the launch once the app's requests have been quiet for a while, so its work left running does not reach the next launch.</summary>
        public void Dispose()
        {
            for (var waited = 0; waited < 5000 && !IsQuiet(200); waited += 20)
                Thread.Sleep(20);
            _server?.StopAsync().Wait();
        }

        /// <summary>A client of the server signed in with Basic credentials, as the app's own calls are.</summary>
        public static HttpClient Client(string email = Email, string password = Password)
        {
            var http = new HttpClient();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(email + ":" + password)));
            return http;
        }

        /// <summary>The texts of a view and of every view inside it, in order.</summary>
        public static List<string> Texts(Android.Views.View view)
        {
            var texts = new List<string>();
            if (view is TextView text) texts.Add(text.Text);
            if (view is Android.Views.ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    texts.AddRange(Texts(group.GetChildAt(i)));
            return texts;
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
