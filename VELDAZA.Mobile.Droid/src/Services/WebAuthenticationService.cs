using System;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// The website session is signed in by the home screen's hidden web view loading the login
    /// token URL (TabbedHomeView.HandleLoginToken), so this service only reports that sign-in.
    /// </summary>
    public class WebAuthenticationService : IWebAuthenticationService
    {
        public event EventHandler AuthenticationStarted;
        public event EventHandler AuthenticationCompleted;

        public void Authenticate()
        {
            AuthenticationStarted?.Invoke(this, EventArgs.Empty);
            AuthenticationCompleted?.Invoke(this, EventArgs.Empty);
        }

        public void LogOut()
        {
        }
    }
}
