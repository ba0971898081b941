/*
 * Token lifecycle: read the current SecurityToken, create and save one from either credential
 * form, or remove it.
 */
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.Services.Interfaces
{
  public interface ITokenService
  {
    SecurityToken GetToken();
    void CreateAndSaveToken(Credentials credentials);
    void CreateAndSaveToken(string email, FacebookCredentials facebookCredentials);
    void RemoveToken();
  }
}
