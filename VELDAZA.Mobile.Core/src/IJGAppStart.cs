/*
 * Extends MvvmCross app start with a login check and login-gated page navigation.
 */
using MvvmCross.Core.ViewModels;

namespace VELDAZA.Mobile.Core
{
    public interface IJGAppStart: IMvxAppStart
    {
        void ShowFundraisingPageIfLoggedIn(string pageShortName, int donationId);
        bool IsLoggedIn(out string email);
    }
}
