/*
 * Authentication contract with start and completion events around Authenticate and LogOut, plus an
 * IdentityContext enum whose default, Login, is zero.
 */
using System;

namespace VELDAZA.Mobile.Core.Services.Interfaces
{
  public interface IWebAuthenticationService
  {
    event EventHandler AuthenticationStarted;
    event EventHandler AuthenticationCompleted;

    void Authenticate();
    void LogOut();
  }

  public enum IdentityContext
  {
    Login,
    Registration
  }
}
