using System;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// The website session is signed in by the home screen's hidden web view loading the login
    /// token URL (TabbedHomeView.HandleLoginToken); this service reports that sign-in and forgets
    /// it on log-out.
    /// </summary>
    public class WebAuthenticationService : IWebAuthenticationService
    {
        public event EventHandler AuthenticationStarted;
        public event EventHandler AuthenticationCompleted;

        public bool IsAuthenticated { get; private set; }

        public void Authenticate()
        {
            AuthenticationStarted?.Invoke(this, EventArgs.Empty);
            IsAuthenticated = true;
            AuthenticationCompleted?.Invoke(this, EventArgs.Empty);
        }

        public void LogOut()
        {
            IsAuthenticated = false;
        }
    }
}
