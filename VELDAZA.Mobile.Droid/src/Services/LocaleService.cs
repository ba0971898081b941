using System.Globalization;
using VELDAZA.Mobile.Core.Services;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// The device's region, from its current locale.
    /// </summary>
    public class LocaleService : ILocaleService
    {
        public string DeviceRegionCode => RegionInfo.CurrentRegion.TwoLetterISORegionName;
    }
}
