// The Android host's part, played on the Android stand-in (stubs/Android): Android creates the
// app's Application (JgApplication) and launches the manifest's main launcher (SplashScreen); the
// stand-in prints each screen shown ("screen: ..."); at the end the example prints the text the
// screen on top shows. Point the app at a server with
// VELDAZA_SERVER_URL (see the README's Start section).
//
//   dotnet run --project example                          the first screen
//   dotnet run --project example -- <email> <password>   then signs in as a user would: "Log in"
//                                                         on the first screen, e-mail and password
//                                                         on the log-in screen
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using VELDAZA.Mobile.Droid;

// The app's assembly is what the host loads; AndroidHost.Start finds its [Application] and launcher.
Assembly.Load("VELDAZA.Mobile.Droid");
AndroidHost.DataDirectory = Directory.CreateTempSubdirectory("veldaza-app").FullName;
AndroidHost.Start();
Settle();

if (args.Length == 2 && AndroidHost.CurrentActivity?.FindViewById(Resource.Id.getStartedLoginButton) is View logIn)
{
    logIn.PerformClick();
    Settle();
    var email = AndroidHost.CurrentActivity.FindViewById<EditText>(Resource.Id.loginEmailField);
    email.Text = args[0];
    email.OnEditorAction(ImeAction.Next);
    var password = AndroidHost.CurrentActivity.FindViewById<EditText>(Resource.Id.loginPasswordField);
    for (var waited = 0; password.Visibility != ViewStates.Visible && waited < 10000; waited += 50)
        Thread.Sleep(50);
    password.Text = args[1];
    password.OnEditorAction(ImeAction.Go);
    Settle();
}

// What the screen on top shows: the text of its text views.
Print(AndroidHost.CurrentActivity?.Window.DecorView);
Directory.Delete(AndroidHost.DataDirectory, true);

static void Print(View view)
{
    if (view == null || view.Visibility != ViewStates.Visible)
        return;
    if (view is TextView text && !string.IsNullOrWhiteSpace(text.Text))
        Console.WriteLine("  " + text.Text);
    if (view is ViewGroup group)
        for (var i = 0; i < group.ChildCount; i++)
            Print(group.GetChildAt(i));
}

// Waits until no new screen has been shown for two seconds (the app works in the background).
static void Settle()
{
    var count = -1;
    while (count != AndroidHost.Screens.Count)
    {
        count = AndroidHost.Screens.Count;
        Thread.Sleep(2000);
    }
}
