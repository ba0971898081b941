/*
 * Lists the request codes used when starting activities for a result: camera and chooser codes for
 * profile and fundraising pictures, and browser codes for three donation flows.
 */
namespace VELDAZA.Mobile.Droid
{
    public enum IntentRequestCode
    {
        /// <summary>
        /// Zero is the enum's default value, so an unset code reads as Unknown.
        /// </summary>
        Unknown = 0,

        RequestCodeProfilePictureCamera = 100,
        RequestCodeProfilePictureChooser = 101,

        RequestCodeFundraisingPictureCamera = 102,
        RequestCodeFundraisingPictureChooser = 103,

        RequestBrowserForFundraisingDonation = 200,
        RequestBrowserForCharityDonation = 300,
        RequestBrowserForCrowdfundingDonation = 400
    }
}
