using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Android needs no platform set-up beyond what Setup and JgApplication already do.
    /// </summary>
    public class PlatformWrapper : IPlatformWrapper
    {
        public void PlatformInit()
        {
        }
    }
}
