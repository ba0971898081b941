/*
 * Lets the owner edit a fundraising page's story text and save it. Init takes the page's short
 * name and current story, and SaveStoryCommand sends both to the fundraising service. The command
 * then records an analytics event with the short name and reports the result through
 * FinishedSavingStory. On success it announces the page update over the messenger and closes.
 */
using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
    /// <summary>
    /// Carries the save outcome; FinishedSavingStory sends it after failures as well as after
    /// successes.
    /// </summary>
    public class StorySaveResultArgs : EventArgs
    {
        public bool Success { get; set; }
    }

    /// <summary>
    /// Edits the story of a page the user owns and saves it through the fundraising service.
    /// </summary>
    public class EditStoryViewModel : BaseViewModel, IEditStoryViewModel
    {
        private readonly IFundraisingService _fundraisingService;
        private string _pageShortName;
        private string _story;

        public event EventHandler<StorySaveResultArgs> FinishedSavingStory;

        public EditStoryViewModel(IMvxMessenger messenger, IUserService userService, INetworkReachabilityService networkReachabilityService, IFundraisingService fundraisingService)
            : base(messenger, userService, networkReachabilityService)
        {
            _fundraisingService = fundraisingService;
        }

        public string PageShortName
        {
            get { return _pageShortName; }
            set
            {
                _pageShortName = value;
                RaisePropertyChanged(() => PageShortName);
            }
        }

        public string Story
        {
            get { return _story; }
            set
            {
                _story = value;
                RaisePropertyChanged(() => Story);
            }
        }

        /// <summary>
        /// Saves the story, reports the outcome through FinishedSavingStory and closes on success.
        /// </summary>
        public ICommand SaveStoryCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // When offline, nothing is saved and FinishedSavingStory is not raised.
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                        return;
                    }

                    var success = false;
                    ShowActivityIndicator(Strings.Saving_Changes);
                    try
                    {
                        var response = await _fundraisingService.SaveStory(PageShortName, Story);
                        success = response.Success;
                    }
                    catch (Exception ex)
                    {
                        // An exception is logged and treated as a failed save. Because success
                        // stays false, the same error path follows.
                        LogException(ex);
                    }
                    // Sits after the try/catch, which catches every exception, so the indicator is
                    // hidden on both outcomes.
                    HideActivityIndicator();

                    var analyticsEvent = new AnalyticsEventMessage(this, success ? AnalyticsEvent.Fundraising_Page_Story_Changed : AnalyticsEvent.Fundraising_Page_Story_Change_Failed);
                    // Which event is sent depends on the outcome; both carry the page's short name
                    // under the pageShortName key.
                    analyticsEvent.EventProperties.Add("pageShortName", PageShortName);
                    Messenger.Publish(analyticsEvent);

                    if (!success)
                        PublishStandardErrorMessage();

                    // Raised before Close, so subscribers get the result while the view model is
                    // still open.
                    FinishedSavingStory?.Invoke(this, new StorySaveResultArgs { Success = success });
                    if (success)
                    {
                        // Published with the short name so subscribers can tell which page
                        // changed.
                        Messenger.Publish(new Messages.UI.Fundraising.FundraisingPageUpdatedMessage(this) { PageShortName = PageShortName });
                        Close(this);
                    }
                });
            }
        }

        public void Init(string pageShortName, string story)
        {
            PageShortName = pageShortName;
            Story = story;
        }
    }
}
