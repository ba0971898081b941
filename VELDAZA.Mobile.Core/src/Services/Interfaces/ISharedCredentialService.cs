/*
 * Stores a username and password; retrieval is awaited, but its result arrives through the
 * callback.
 */
using System;
using System.Threading.Tasks;

namespace VELDAZA.Mobile.Core.Services.Interfaces
{
  public interface ISharedCredentialService
  {
    Task SetSharedCredential(string username, string password);
    Task TryGetSharedCredential(Action<Tuple<string, string>> callback);
  }
}
