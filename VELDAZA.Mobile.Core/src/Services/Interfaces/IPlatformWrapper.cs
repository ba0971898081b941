/*
 * Single platform initialization hook, PlatformInit, with no arguments or result.
 */
namespace VELDAZA.Mobile.Core.Services.Interfaces
{
  public interface IPlatformWrapper
  {
    void PlatformInit();
  }
}
