/*
 * Drives the screen for creating a fundraising page. Init chooses the URL to load: either the one
 * passed in, or a default built from the configured home root. ShowCreatedPage takes a page short
 * name and opens that page in a FundraisingViewModel, then publishes a page-created message and
 * two analytics events. DismissCommand closes this view model.
 */
using System;
using VELDAZA.Mobile.Core.Configuration;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.Messages.UI.Fundraising;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;
using VELDAZA.Mobile.Core.Messages;

namespace VELDAZA.Mobile.Core.ViewModels.PageCreation
{
    public class CreateFundraisingPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only by Init, to build the default creation URL when none is passed.
        /// </summary>
        private readonly IEnvironmentConfigurationSettings _config;

        public CreateFundraisingPageViewModel(IMvxMessenger messenger, IUserService userService, INetworkReachabilityService networkReachabilityService, IEnvironmentConfigurationSettings config)
            : base (messenger, userService, networkReachabilityService)
        {
            _config = config;
        }

        /// <summary>
        /// Assigned by Init: either the caller's URL or the default page creation URL.
        /// </summary>
        public string PageCreationUrl { get; set; }

        public ICommand ShowCreatedPage
        {
            get
            {
                // A new command is built on every read of the property. Each one captures this
                // view model for navigation and publishing.
                return new MvxCommand<string>(pageShortName =>
                {                    
                    //Show and close
                    var bundle = new MvxBundle(new Dictionary<string, string> { { "PUSH_VIEW_BEHIND_MODAL", string.Empty } });

                    // The anonymous object's property name pageShortName is what carries the value
                    // to the target view model's init parameters, so renaming it changes what
                    // arrives.
                    ShowViewModel<FundraisingViewModel>(new { pageShortName = pageShortName }, bundle);

                    // Published after navigation is requested, so subscribers learn a page now
                    // exists.
                    Messenger.Publish(new FundraisingPageCreatedMessage(this));

                    // Two analytics events go out. The first records the creation; the second
                    // records a view of the same page, tagged with the page creation source.
                    var tagProperties = new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Created);
                    tagProperties.EventProperties.Add("pageShortName", pageShortName);
                    Messenger.Publish(tagProperties);

                    var tagProperties2 = new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Viewed);
                    tagProperties2.EventProperties.Add("source", "Page creation");
                    tagProperties2.EventProperties.Add("pageShortName", pageShortName);
                    Messenger.Publish(tagProperties2);
                });
            }
        }

        public ICommand DismissCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    Close(this);
                });
            }
        }

        /// <summary>
        /// Null, empty and whitespace-only URLs all fall back to the default.
        /// </summary>
        public void Init(string url = null)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                // Setting Path on the UriBuilder replaces any path already in HomeRootUrl, but
                // keeps its scheme, host and port.
                var builder = new UriBuilder(_config.HomeRootUrl);
                builder.Path = "/startfundraising";
                PageCreationUrl = builder.ToString();
            }
            else
                PageCreationUrl = url;
        }
    }
}
