/*
 * Backs a notification settings screen. RefreshData loads the push categories, leaving out the
 * logged-in category, and builds an on/off map per category from the current user's saved ids. It
 * also keeps a separate snapshot of those saved values. Each toggle through
 * SetNotificationCategorySubscription updates the map and runs
 * SaveNotificationCategorySubscriptions, which sends the selected ids plus the logged-in category
 * to the push service. Two messenger handlers set up in the constructor react to registration
 * results. On failure, the saved ids and the toggles are restored from the snapshot; on success,
 * the selection is sent again and the snapshot is rebuilt. DataRefreshed tells listeners to
 * re-read the toggles.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Services;
using MvvmCross.Core.ViewModels;
using VELDAZA.Mobile.Core.Models;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ThreadsafeCollections;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using Newtonsoft.Json;
using System.Linq.Expressions;

namespace VELDAZA.Mobile.Core.ViewModels.Settings
{
    public class NotificationsViewModel : BaseViewModel, INotificationsViewModel
    {
        private readonly IPushNotificationsService _pushNotificationService;
        private readonly INotificationsRegistrationService _notificationRegistrationService;
        private readonly IUserInteraction _userInteraction;
        private readonly IAppInfoService _appInfoService;
        /// <summary>
        /// Kept in fields so the subscriptions stay alive. The MvvmCross messenger drops a
        /// subscription once its token is no longer referenced.
        /// </summary>
        private MvxSubscriptionToken _failedToRegisterForNotificationsToken;
        private MvxSubscriptionToken _succeededAtRegisteringForNotificationsToken;
        private ObservableCollection<NotificationCategory> _notificationCategories;
        private bool _isLoading;
        /// <summary>
        /// The toggle state shown to the user, keyed by category id. It is replaced, not edited, on
        /// refresh and on reset.
        /// </summary>
        private ThreadSafeDictionary<long, bool> _selectedNotificationCategorySubscriptions;
        /// <summary>
        /// Snapshot of the subscriptions saved on the user. It is the target that failure handling
        /// restores, and it stays null until RefreshData or the success handler fills it.
        /// </summary>
        private ThreadSafeDictionary<long, bool> _originalSubscriptions;
        /// <summary>
        /// This category id is hidden from the list but is always added to the ids sent to the push
        /// service.
        /// </summary>
        private const long LOGGED_IN_NOTIFICATIONCATEGORYID = 1;
        /// <summary>
        /// True only while ResetSubscriptionsToOriginal rebuilds the map. While it is set, toggle
        /// calls are ignored.
        /// </summary>
        private bool _resetting;
        private MobilePlatform _mobilePlatform;

        public event EventHandler DataRefreshed;

        /// <summary>
        /// The setter raises no change notification, so RefreshData raises one itself after
        /// assigning.
        /// </summary>
        public ObservableCollection<NotificationCategory> NotificationCategories
        {
            get
            {
                return _notificationCategories;
            }
            set
            {
                _notificationCategories = value;
            }
        }

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public NotificationsViewModel(IAppInfoService appInfoService, IUserInteraction userInteraction, IUserService userService, INetworkReachabilityService networkReachabilityService, IMvxMessenger messenger, IPushNotificationsService pushNotificationService, INotificationsRegistrationService notificationRegistrationService)
            : base(messenger, userService, networkReachabilityService)
        {
            _pushNotificationService = pushNotificationService;
            _notificationRegistrationService = notificationRegistrationService;
            _userInteraction = userInteraction;
            _appInfoService = appInfoService;
            _selectedNotificationCategorySubscriptions = new ThreadSafeDictionary<long, bool>();

            // Runs on the main thread because it may show a dialog. It writes the snapshot's true
            // entries back as the user's saved ids, saves the user, then restores the toggles.
            _failedToRegisterForNotificationsToken =
                messenger.SubscribeOnMainThread<FailedToRegisterForNotificationsMessage>(async msg =>
            {
                try
                {
                    var user = await UserService.GetCurrentUser();

                    user.Settings.NotificationSettings.SubscribedNotificationCategoryIds = 
                        new ThreadSafeList<long>(_originalSubscriptions.Where(x => x.Value).Select(x => x.Key));

                    await UserService.SaveUser(user);

                    await ResetSubscriptionsToOriginal();

                }
                catch (Exception ex)
                {
                    LogException(ex);
                }

                // The settings prompt runs whether or not the restore above succeeded.
                if(msg.GoToSettings)
                {
                    bool gotoSettings = await _userInteraction.Confirm("Your device is not registered for notifications, please go to Settings to enable notifications for the Fundloop app.",
                        "Notification Permissions", "Settings", "Later");

                    if (gotoSettings)
                        _appInfoService.OpenAppSettings();
                }
            });

            // Plain Subscribe, so this handler may run off the main thread. It sends the current
            // selection again, dismisses the prompt, and makes the now-saved state the new
            // snapshot.
            _succeededAtRegisteringForNotificationsToken =
                messenger.Subscribe<SuccessfullySubscribedToNotificationsMessage>(async msg =>
            {
                try
                {
                    await _pushNotificationService.SetUserNotificationSubscriptionsAsync(GetSubscribedNotificationCategoryIds(), _mobilePlatform);

                    Messenger.Publish<DismissSubscribeNotificationsPromptMessage>(new DismissSubscribeNotificationsPromptMessage(this));

                    _originalSubscriptions = await GetUserNotificationSubscriptionsAsDictionary();
                }
                catch (Exception ex)
                {
                    LogException(ex);
                }
            });
        }

        /// <summary>
        /// Reads NotificationCategories, so categories must be loaded first. Saved ids with no
        /// listed category are dropped, and a null saved list marks every category false. Example:
        /// categories 2 and 3 with saved ids [3, 7] give {2: false, 3: true}.
        /// </summary>
        private async Task<ThreadSafeDictionary<long, bool>> GetUserNotificationSubscriptionsAsDictionary()
        {
            var subs = new ThreadSafeDictionary<long, bool>();

            var user = await UserService.GetCurrentUser();

            ThreadSafeList<long> userSubs = user.Settings.NotificationSettings.SubscribedNotificationCategoryIds;

            foreach (var notifCat in NotificationCategories)
            {
                subs.Add(notifCat.Id, userSubs != null && userSubs.Contains(notifCat.Id));
            }

            return subs;
        }

        /// <summary>
        /// Exceptions that escape RefreshData are swallowed here.
        /// </summary>
        public async Task Init()
        {
            try
            {
                await RefreshData();
            }
            catch
            {                
            }
        }

        /// <summary>
        /// If there is no current user, nothing changes apart from IsLoading going on and off.
        /// </summary>
        private async Task RefreshData()
        {
            try 
            {                
                IsLoading = true;

                var user = await UserService.GetCurrentUser();

                if(user != null)
                {
                    var notifs = await _pushNotificationService.GetAllPushNotificationCategories();

                    // Category id 1 is filtered out, so it never gets a toggle.
                    NotificationCategories = new ObservableCollection<NotificationCategory>(notifs.Data?.Where(x => x.Id != LOGGED_IN_NOTIFICATIONCATEGORYID));

                    ThreadSafeList<long> subs = user.Settings.NotificationSettings.SubscribedNotificationCategoryIds;

                    //Set defaults
                    _selectedNotificationCategorySubscriptions = new ThreadSafeDictionary<long, bool>();
                    // Every listed category gets an entry, true only when its id is in the user's
                    // saved list.
                    foreach (var cat in NotificationCategories)
                        _selectedNotificationCategorySubscriptions.Add(cat.Id, subs != null && subs.Contains(cat.Id));

                    // Built from the same user data as the defaults, so right after a refresh the
                    // map and the snapshot match.
                    _originalSubscriptions = await GetUserNotificationSubscriptionsAsDictionary();

                    RaisePropertyChanged(() => NotificationCategories);

                    DataRefreshed?.Invoke(this, null);
                }                
            }
            catch (NullReferenceException ex) //Specific case, does not need logging as the user is logged out but it was still accessing the notificationservice
            {                
            }
            catch (Exception ex) 
            {
                LogException(ex);
            }
            finally 
            {
                // Runs on every exit path, including the swallowed null reference case, so the
                // loading flag is always cleared.
                IsLoading = false;
            }
        }

        /// <summary>
        /// While offline, a no-network message is published and the map is left unchanged.
        /// </summary>
        public void SetNotificationCategorySubscription(long id, bool value)
        {
            if(!IsNetworkAvailable)
                Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
            else    
            {
                // Calls that arrive during a reset neither change the map nor start a save.
                if (!_resetting)
                {
                    _selectedNotificationCategorySubscriptions[id] = value;
                    SaveNotificationCategorySubscriptions.Execute(null);
                }
            }
        }

        /// <summary>
        /// An id that was never loaded reads as false instead of throwing.
        /// </summary>
        public bool GetNotificationCategorySubscription(long id)
        {
            return _selectedNotificationCategorySubscriptions.ContainsKey(id) && _selectedNotificationCategorySubscriptions[id];
        }

        /// <summary>
        /// Every listed category must have an entry in the snapshot, because it is indexed
        /// directly. The snapshot is built from the same category list.
        /// </summary>
        public async Task ResetSubscriptionsToOriginal()
        {
            // The flag stays set until after DataRefreshed, so toggle updates the view makes while
            // handling the event are ignored.
            _resetting = true;

            _selectedNotificationCategorySubscriptions = new ThreadSafeDictionary<long, bool>();

            foreach (var cat in NotificationCategories)
                _selectedNotificationCategorySubscriptions.Add(cat.Id, _originalSubscriptions[cat.Id]);

            DataRefreshed?.Invoke(this, null);

            _resetting = false;
        }

        public string Social_TakePartInAnEventNotificationsTitle
        {
            get { return "Are about to take part in an event"; }
        }

        public string MilestonesNotificationTitle
        {
            get { return "Fundraising milestones"; }
        }

        public MobilePlatform MobilePlatform
        {
            get { return _mobilePlatform; }
            set
            {
                _mobilePlatform = value;
            }
        }

        /// <summary>
        /// A new command is built on every read. Each save sends the whole selection, not just the
        /// toggle that changed.
        /// </summary>
        public ICommand SaveNotificationCategorySubscriptions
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

                      var user = await UserService.GetCurrentUser();

                      //If user is iOS and notifications are not registered, has said no then show gotosettings
                      if (!_notificationRegistrationService.IsDeviceRegisteredForiOSNotifications() 
                          && user.Settings.NotificationSettings.UserHasBeenAskedPermission)
                      {
                          await _notificationRegistrationService.ShowDeniedPermissionsDialog();
                          ResetSubscriptionsToOriginal();

                          return;
                      }

                      try
                      {
                          //If we don't have a device token, fire off request the link
                          if (user.Settings.NotificationSettings.DeviceTokenString == null)
                              _notificationRegistrationService.RequestPermissionForNotifications();

                          await _pushNotificationService.SetUserNotificationSubscriptionsAsync(GetSubscribedNotificationCategoryIds(), _mobilePlatform);

                          Messenger.Publish<DismissSubscribeNotificationsPromptMessage>(new DismissSubscribeNotificationsPromptMessage(this));
                      }
                      catch (Exception ex)
                      {
                          LogException(ex);
                          // The exception's own message is what the user sees.
                          Messenger.Publish(new ErrorRaisedMessage(this, "Error", ex.Message));
                      }
                  });
            }
        }

        /// <summary>
        /// Takes the true entries and adds id 1 if it is absent. Example: {2: true, 3: false} gives
        /// [2, 1].
        /// </summary>
        private List<long> GetSubscribedNotificationCategoryIds()
        {
            var list = new List<long>(_selectedNotificationCategorySubscriptions.Where(x => x.Value).Select(x => x.Key));

            if (!list.Contains(LOGGED_IN_NOTIFICATIONCATEGORYID))
                list.Add(LOGGED_IN_NOTIFICATIONCATEGORYID);

            return list;
        }
    }
}
