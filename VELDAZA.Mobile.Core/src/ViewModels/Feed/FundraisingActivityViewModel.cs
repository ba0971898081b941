/*
 * Fundraising-page card that adds a relative creation date to the base activity display, and the
 * base BuildProperties gives it the FRP analytics keys.
 */
using System;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Models.Feed;
using VELDAZA.Mobile.Core.Services;

namespace VELDAZA.Mobile.Core.ViewModels.Feed
{
    public class FundraisingActivityViewModel : ActivityViewModel
    {
        public FundraisingActivityViewModel(ICurrencyService currencyService, ISerializationHelper serializationHelper, Activity activity, IMvxMessenger messenger, IEnvironmentConfigurationSettings configurationSettings, Guid currentUserId) : base(currencyService, serializationHelper,activity, messenger, configurationSettings, currentUserId)
        {

        }

        public string CreatedDate
        {
            get
            {
                // Counts whole days between the Date parts, ignoring time of day. Created at 23:50
                // and read at 00:10 the next day gives 1, "yesterday", and 5 gives "5 days ago".
                var days = (DateTime.Now.Date - Activity.Page.CreatedDateTime.Date).Days;

                switch (days)
                {
                    case 0:
                        return "today";
                    case 1:
                        return "yesterday";
                    default:
                        return $"{days} days ago";
                }
            }
        }
    }
}
