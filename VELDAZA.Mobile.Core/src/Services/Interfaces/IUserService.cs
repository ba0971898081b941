/*
 * Async read of the current User and async save of a User.
 */
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.Services.Interfaces
{
  public interface IUserService
  {
    Task<User> GetCurrentUser();
    Task SaveUser(User user);
  }
}
