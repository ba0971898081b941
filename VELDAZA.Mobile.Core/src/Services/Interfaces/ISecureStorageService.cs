/*
 * Typed, string-keyed storage: Get<T> reads, Add<T> writes, Remove deletes by key.
 */
namespace VELDAZA.Mobile.Core.Services.Interfaces
{
  public interface ISecureStorageService
  {
    T Get<T>(string key);
    void Add<T>(string key, T data);
    void Remove(string key);
  }
}
