/*
 * Base fragment that checks Mixpanel for in-app messages when its view is created, publishes a
 * view-displayed analytics event on every resume and gives subclasses toolbar and status-bar
 * helpers. OnCreateView sets up the Mixpanel client and rebuilds the analytics property set, so
 * subclasses must call the base method before OnResume reads those properties. The messenger and
 * user-interaction services are resolved from the MvvmCross container on first use and cached in
 * fields.
 */
using System;
using Android.Content;
using Android.Net;
using Android.Support.V7.Widget;
using Android.Views;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ThreadsafeCollections;
using Mixpanel.Android.MpMetrics;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;

namespace VELDAZA.Mobile.Droid.Views
{
	public class BaseFragment : MvxFragment
	{
		private MixpanelAPI _mixPanel;
		private IUserInteraction _userInteraction;
		private IMvxMessenger _messenger;

		protected Toolbar Toolbar;

		public IUserInteraction UserInteraction
		{
			// Resolved from the container on the first read only; later reads return the cached
			// instance.
			get
			{
			    if (_userInteraction != null)
			        return _userInteraction;

			    _userInteraction = Mvx.Resolve<IUserInteraction>();
			    return _userInteraction;
			}
		}

		public IMvxMessenger Messenger
		{
			get
			{
			    if (_messenger != null)
			        return _messenger;

			    _messenger = Mvx.Resolve<IMvxMessenger>();
			    return _messenger;
			}
		}

		protected ThreadSafeDictionary<string, string> ViewDisplayedAnalyticsProperties { get; private set; }

		/// <summary>
		/// Mixpanel needs the host Activity, so the whole notification block runs only while the
		/// fragment is attached.
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			var environment = Mvx.Resolve<IEnvironmentConfigurationSettings>();
			if (IsAdded)
			{
				try
				{
					_mixPanel = MixpanelAPI.GetInstance(Activity, environment.MixPanelToken);
					var notification = _mixPanel.People.NotificationIfAvailable;
					// A notification whose call-to-action matches "Rate the app" (ignoring case)
					// gets a custom three-choice dialog; any other notification is left to
					// Mixpanel's own display.
					if (notification != null && notification.CallToAction.Equals("Rate the app", StringComparison.OrdinalIgnoreCase))
					{
						_mixPanel.People.TrackNotificationSeen(notification);
						var builder = new Android.App.AlertDialog.Builder(Activity);
						builder.SetTitle(notification.Title);
						builder.SetItems(new[] { notification.Body, "No, send us feedback", "Not now" }, (s, a) =>
						{
							// Which is the index into the items array: 0 is the notification body
							// (opens the store listing), 1 is the feedback screen, 2 is "Not now".
							switch (a.Which)
							{
								case 0:
									_mixPanel.People.TrackNotification("Android rate app notification opened", notification);
									var intent = new Intent(Intent.ActionView);
									intent.SetData(Android.Net.Uri.Parse("market://details?id=com.braneno.app"));
									StartActivity(intent);
									break;
								case 1:
									var feedbackIntent = new Intent(Activity, typeof(FeedbackView));
									StartActivity(feedbackIntent);
									break;
								case 2:
									_mixPanel.People.TrackNotification("Android rate app notification dismissed", notification);
									((Android.App.Dialog)s).Dismiss();
									break;
							}
						});
						builder.Show();
					}
					else
					{
						_mixPanel.People.ShowNotificationIfAvailable(Activity);
					}

					// Runs whether or not a notification was shown.
					_mixPanel.People.ShowSurveyIfAvailable(Activity);

				}
				catch
				{
					//swallow..it wasn't critical at that point
				}

			}

			// Rebuilt on each view creation, keyed by the runtime type name, so a subclass such as
			// ProfileView reports "ProfileView" rather than "BaseFragment".
			ViewDisplayedAnalyticsProperties = new ThreadSafeDictionary<string, string> { { "view_name", GetType().Name } };
			return base.OnCreateView(inflater, container, savedInstanceState);
		}

		/// <summary>
		/// _mixPanel stays null if the fragment was not attached during OnCreateView or GetInstance
		/// threw, hence the null-conditional flush of pending events.
		/// </summary>
		public override void OnDestroy()
		{
			base.OnDestroy();
            _mixPanel?.Flush();
		}

		public override void OnResume()
		{
			base.OnResume();
			// Fires on every resume, so returning from another screen counts as a new view
			// display.
			TrackScreenView();
		}

		private void TrackScreenView()
		{
			var analyticsMessage = new AnalyticsEventMessage(this, AnalyticsEvent.ViewDisplayed)
			{
				EventProperties = ViewDisplayedAnalyticsProperties
			};
			Mvx.Resolve<IMvxMessenger>().Publish(analyticsMessage);
		}

		/// <summary>
		/// Hands the exception to whoever subscribes to this message type on the shared messenger.
		/// </summary>
		public void LogException(Exception ex)
		{
			Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
		}

		public int GetStatusBarHeight()
		{
			return GetStatusBarHeight(Resources);
		}

		/// <summary>
		/// Shared with the activities (BaseView).
		/// </summary>
		internal static int GetStatusBarHeight(Android.Content.Res.Resources resources)
		{
			var result = 0;
			// GetIdentifier returns 0 when the platform defines no such dimension, and the method
			// then reports a height of 0.
			var resourceId = resources.GetIdentifier("status_bar_height", "dimen", "android");
			if (resourceId > 0)
			{
				result = resources.GetDimensionPixelSize(resourceId);
			}
			return result;
		}

		/// <summary>
		/// menuId 0 means no menu is inflated, so the tint loop below finds no items. The
		/// navigation button pops the back stack immediately, and the back arrow and every menu
		/// icon are tinted black.
		/// </summary>
		protected void AddToolbar(View baseView, int toolbarViewId, int menuId = 0, EventHandler<Toolbar.MenuItemClickEventArgs> menuClickHandler = null)
		{
			Toolbar = baseView.FindViewById<Toolbar>(toolbarViewId);
			if (menuId != 0)
			{
				Toolbar.InflateMenu(menuId);
			}
			Toolbar.NavigationClick += (sender, e) =>
			{
				FragmentManager.PopBackStackImmediate();
			};
			Toolbar.SetNavigationIcon(Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha);
			Toolbar.SetTitleTextColor(Android.Support.V4.Content.ContextCompat.GetColor(Context, Resource.Color.jg_black80percent));
			Toolbar.NavigationIcon.SetColorFilter(new Android.Graphics.Color(Android.Support.V4.Content.ContextCompat.GetColor(Context, Resource.Color.jg_black)), Android.Graphics.PorterDuff.Mode.SrcAtop);
			for (var i = 0; i < Toolbar.Menu.Size(); i++)
			{
				Toolbar.Menu.GetItem(i).Icon.SetColorFilter(new Android.Graphics.Color(Android.Support.V4.Content.ContextCompat.GetColor(Context, Resource.Color.jg_black)), Android.Graphics.PorterDuff.Mode.SrcAtop);
			}
			if(menuClickHandler != null)
				Toolbar.MenuItemClick += menuClickHandler;
		}
	}
}
