/*
 * Lets a user write a text update for a fundraising page, which Init receives serialized and
 * copies into PageShortName, PageId and Title. PostUpdateCommand checks the network and blank text
 * first. It then sends the update only when the text fits within MaxCharacters. On success it
 * publishes an analytics event and FundraisingUpdatePostedMessage and closes. Any other outcome
 * raises PostUpdateFailed and leaves the screen open. Cancel records an analytics event and closes
 * without sending anything.
 */
using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Messages.UI.Fundraising;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
    /// <summary>
    /// Posts a text update to a page. The page hears of it through FundraisingUpdatePostedMessage
    /// and reloads its updates.
    /// </summary>
    public class PostFundraisingUpdateViewModel : BaseViewModel, IPostFundraisingUpdateViewModel
    {
        private readonly IFundraisingService _fundraisingService;
        private readonly ISerializationHelper _serializationHelper;
        private string _title;
        private string _update;
        private FundraisingPageDetails _fundraisingPage;

        /// <summary>
        /// Raised with EventArgs.Empty, so the view learns that posting failed but not why: too
        /// long, refused or thrown. The no-network and blank cases return before reaching it.
        /// </summary>
        public event EventHandler PostUpdateFailed;

        public PostFundraisingUpdateViewModel(IMvxMessenger messenger, IUserService userService, INetworkReachabilityService networkReachabilityService, IFundraisingService fundraisingService, ISerializationHelper serializationHelper)
            : base(messenger, userService, networkReachabilityService)
        {
            _fundraisingService = fundraisingService;
            _serializationHelper = serializationHelper;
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

        public int MaxCharacters
        {
            // Compared with string Length, so the limit counts UTF-16 code units. A character
            // outside the Basic Multilingual Plane therefore counts as two.
            get { return 1000; }
        }

        public string Update
        {
            get { return _update; }
            set
            {
                _update = value;
                RaisePropertyChanged(() => Update);
            }
        }

        /// <summary>
        /// Set by Init from the page. Left null, and PageId left 0, when Init gets no page.
        /// </summary>
        public string PageShortName { get; set; }

        public long PageId { get; set; }

        public FundraisingPageDetails FundraisingPage
        {
            get { return _fundraisingPage; }
            set
            {
                _fundraisingPage = value;
                RaisePropertyChanged(() => FundraisingPage);
            }
        }

        public ICommand Cancel
        {
            get
            {
                return new MvxCommand(() =>
                {
                    var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Post_Update_Cancelled);
                    analyticsEvent.EventProperties.Add("pageShortName", PageShortName);
                    Messenger.Publish(analyticsEvent);
                    Close(this);
                });
            }
        }

        /// <summary>
        /// A blank update is not sent; one longer than MaxCharacters fails without being sent.
        /// </summary>
        public ICommand PostUpdateCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                        return;
                    }

                    // Whitespace-only text returns silently, without raising PostUpdateFailed.
                    if (string.IsNullOrWhiteSpace(Update))
                        return;

                    // Starts false, so text over MaxCharacters skips the call and falls through to
                    // the failure event.
                    var success = false;
                    if (Update.Length <= MaxCharacters)
                    {
                        ShowActivityIndicator("Posting update...");
                        try
                        {
                            var response = await _fundraisingService.PostUpdateAsync(PageShortName, Update);
                            success = response.Success;
                        }
                        catch (Exception ex)
                        {
                            LogException(ex);
                        }
                        // Placed after the catch so both the success and the exception paths hide
                        // the indicator. Over-long text never shows it.
                        HideActivityIndicator();
                    }

                    if (success)
                    {
                        var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Update_Posted);
                        // PageId is the copy taken in Init, turned into a string for the analytics
                        // properties.
                        analyticsEvent.EventProperties.Add("page_id", PageId.ToString());
                        analyticsEvent.EventProperties.Add("pageShortName", PageShortName);
                        Messenger.Publish(analyticsEvent);
                        Messenger.Publish(new FundraisingUpdatePostedMessage(this));
                        Close(this);
                    }
                    else
                        PostUpdateFailed?.Invoke(this, EventArgs.Empty);
                });
            }
        }

        public void Init(string fundraisingPage)
        {
            // When deserialization gives null, the method returns before touching the other
            // properties.
            FundraisingPage = _serializationHelper.DeserializeObject<FundraisingPageDetails>(fundraisingPage);
            if (FundraisingPage == null)
                return;

            PageShortName = FundraisingPage.PageShortName;
            PageId = FundraisingPage.PageId;
            Title = FundraisingPage.Title;
        }
    }
}
