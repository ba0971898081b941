using System;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
    /// <summary>
    /// Common ground of the fundraising page view models: the page, its title, whether the current
    /// user owns it, and sharing of the page and of a donation to it.
    /// </summary>
    public abstract class FundraisingViewModelBase : BaseViewModel, IFundraisingViewModelBase
    {
        private FundraisingPageDetails _fundraisingPage;
        private string _title;
        private User _currentUser;
        private bool _currentUserLoaded;

        protected FundraisingViewModelBase(IMvxMessenger messenger, IUserService userService, INetworkReachabilityService networkReachabilityService, IFundraisingService fundraisingService, IBrowserService browserService, ISerializationHelper serializationHelper)
            : base(messenger, userService, networkReachabilityService)
        {
            FundraisingService = fundraisingService;
            BrowserService = browserService;
            SerializationHelper = serializationHelper;
        }

        protected IFundraisingService FundraisingService { get; }

        protected ISerializationHelper SerializationHelper { get; }

        /// <summary>
        /// Public because the platform view prepares it for donations to the page.
        /// </summary>
        public IBrowserService BrowserService { get; }

        /// <summary>
        /// When set, the owner's gallery starts with an add-image placeholder.
        /// </summary>
        protected bool GalleryIncludesImageUploadOptionForOwnPage { get; set; }

        public virtual FundraisingPageDetails FundraisingPage
        {
            get { return _fundraisingPage; }
            set
            {
                _fundraisingPage = value;
                RaisePropertyChanged(() => FundraisingPage);
                RaisePropertyChanged(() => OwnPage);
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// The signed-in user, null until Init has looked it up or when nobody is signed in.
        /// </summary>
        public User CurrentUser
        {
            get { return _currentUser; }
        }

        /// <summary>
        /// Null until both the page and the current user have been looked up. A signed-out user
        /// owns no page.
        /// </summary>
        public bool? OwnPage
        {
            get
            {
                if (!_currentUserLoaded || FundraisingPage == null)
                    return null;
                return _currentUser != null && _currentUser.ConsumerId == FundraisingPage.ConsumerId;
            }
        }

        /// <summary>
        /// Looks up the current user. Being async void, it returns before the lookup ends; a page
        /// already set by then is set again so that what depends on ownership follows.
        /// </summary>
        public async void Init()
        {
            try
            {
                _currentUser = await GetUserAsync();
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            _currentUserLoaded = true;

            if (FundraisingPage != null)
                FundraisingPage = FundraisingPage;
            else
                RaisePropertyChanged(() => OwnPage);
        }

        /// <summary>
        /// The page owner gets the owner's wording and tracking ids, anyone else the supporter's.
        /// </summary>
        public virtual SharingDetails GetPageSharingDetails(SharingProvider sharingProvider)
        {
            var details = OwnPage == true
                ? FundraisingService.GetPageSharingDetailsForPageOwner(FundraisingPage, sharingProvider)
                : FundraisingService.GetPageSharingDetails(FundraisingPage, sharingProvider);

            PublishShareAnalytics(AnalyticsEvent.Share_Tapped, sharingProvider);
            return details;
        }

        /// <summary>
        /// Sharing after a donation to the page. Providers with no donation wording get the page
        /// link alone, with no tracking id.
        /// </summary>
        public virtual SharingDetails GetDonationSharingDetails(SharingProvider sharingProvider)
        {
            var charityName = FundraisingPage.Charity?.Name;
            var details = new SharingDetails
            {
                Title = string.Format(Strings.SharingFundraisingPageDonationTitle, FundraisingPage.Owner, FundraisingPage.Owner, charityName),
                ImageUrl = FundraisingPage.Image?.Url
            };

            var builder = new UriBuilder(FundraisingPage.PageUri);
            switch (sharingProvider)
            {
                case SharingProvider.Facebook:
                    BrowserService.AddGATrackingInfoToQueryString(builder, Constants.SharingFundraisingPageDonationFacebookTrackingId);
                    details.Content = FundraisingPage.PageSummary;
                    break;
                case SharingProvider.FacebookMessenger:
                    BrowserService.AddGATrackingInfoToQueryString(builder, Constants.SharingFundraisingPageDonationFacebookMessengerTrackingId);
                    details.Content = FundraisingPage.PageSummary;
                    break;
                case SharingProvider.Twitter:
                    BrowserService.AddGATrackingInfoToQueryString(builder, Constants.SharingFundraisingPageDonationTwitterTrackingId);
                    details.Content = string.Format(Strings.SharingFundraisingPageDonationTwitterContent, FundraisingPage.Owner, charityName);
                    break;
                case SharingProvider.Whatsapp:
                    BrowserService.AddGATrackingInfoToQueryString(builder, Constants.SharingFundraisingPageDonationWhatsappTrackingId);
                    details.Content = string.Format(Strings.SharingFundraisingPageDonationWhatsappContent, FundraisingPage.Owner, builder.Uri.AbsoluteUri);
                    break;
            }
            details.Url = builder.Uri.AbsoluteUri;

            PublishShareAnalytics(AnalyticsEvent.Share_Donation_Tapped, sharingProvider);
            return details;
        }

        public ShareType GetShareType()
        {
            return OwnPage == true ? ShareType.OwnFundraisingPage : ShareType.SupportedFundraisingPage;
        }

        private void PublishShareAnalytics(AnalyticsEvent analyticsEvent, SharingProvider sharingProvider)
        {
            var analyticsMessage = new AnalyticsEventMessage(this, analyticsEvent);
            analyticsMessage.EventProperties.Add("page_id", FundraisingPage.PageId.ToString());
            analyticsMessage.EventProperties.Add("pageShortName", FundraisingPage.PageShortName);
            analyticsMessage.EventProperties.Add("source", "Fundraising");
            analyticsMessage.EventProperties.Add("shareType", GetShareType().ToString());
            analyticsMessage.EventProperties.Add("sharingProvider", sharingProvider.ToString());
            Messenger.Publish(analyticsMessage);
        }
    }
}
