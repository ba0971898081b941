/*
 * Android activity for the tabbed home screen. A bottom toolbar with Home, Search and Profile
 * entries swaps tab fragments through a shared CustomDroidPresenter, whose fragment manager is
 * registered once the view model arrives by binding. On creation it points user-interaction
 * dialogs at itself, builds and spaces the toolbar, prepares a hidden WebView that loads
 * login-token URLs, and passes any launch push payload to the push service or to analytics.
 * Camera, file-chooser and browser results are routed by request code to a profile image upload, a
 * fundraising gallery upload, or a new fundraising or charity page.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Webkit;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Domain;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using VELDAZA.Mobile.Core.ViewModels.Tabs;
using VELDAZA.Mobile.Droid.Services;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// Locked to portrait, and the window resizes when the soft keyboard opens.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.AdjustResize)]
    public class TabbedHomeView : BaseView
    {
        /// <summary>
        /// Colour applied with SrcAtop to the highlighted tab's icon. The other tab icons have
        /// their colour filters cleared.
        /// </summary>
        private const string ActiveTabColour = "#ad29b6";
        /// <summary>
        /// Resolved in OnCreate. Its concrete UserInteraction holds this activity as
        /// CurrentActivity until OnDestroy.
        /// </summary>
        private IUserInteraction _userInteraction;
        /// <summary>
        /// WebView that OnCreate sets to Gone. HandleLoginToken loads the auth URL into it, so the
        /// page loads without being shown.
        /// </summary>
        private WebView _tokenLoader;
        private TabbedHomeViewModel _tabbedHomeViewModel;
        private ProfileViewModel _profileViewModel;
        private HomeViewModel _homeViewModel;
        /// <summary>
        /// Assigned in SetupViewModelEvents and set to null in OnDestroy. Tab switches and both
        /// fundraising gallery branches read its FragmentManager.
        /// </summary>
        private CustomDroidPresenter _viewPresenter;
        /// <summary>
        /// Menu item id of the last tapped tab. It starts at Home to match the icon highlighted in
        /// LoadGlobalToolbarMenu, and it decides whether a tap switches tabs or resets the current
        /// one.
        /// </summary>
        private int _activeTab = Resource.Id.menuHome;

        /// <summary>
        /// Bound to the whole view model in OnCreate. The setter, not a lifecycle method, is where
        /// the tab models are cached and events are wired.
        /// </summary>
        public TabbedHomeViewModel TabbedHomeViewModel
        {
            get { return _tabbedHomeViewModel; }
            set
            {
                _tabbedHomeViewModel = value;

                // A null assignment only clears the backing field. It leaves earlier subscriptions
                // and cached tab models in place.
                if (_tabbedHomeViewModel != null)
                {
                    // The as casts give null when a tab model is of another type.
                    // SetupViewModelEvents checks the profile model for null but uses the home
                    // model directly.
                    _profileViewModel = _tabbedHomeViewModel.ProfileTabViewModel as ProfileViewModel;
                    _homeViewModel = _tabbedHomeViewModel.HomeTabViewModel as HomeViewModel;
                    SetupViewModelEvents();
                }
            }
        }

        public TabbedHomeView()
        {
            // Layout resource id for this screen, set before OnCreate. OnCreate then finds the
            // toolbar and the WebView by id after base.OnCreate.
            ResourceId = Resource.Layout.view_tabbed_home;
        }

        /// <summary>
        /// Order matters: base.OnCreate comes before any FindViewById, and the binding is applied
        /// before push handling, so the view model and presenter are wired first.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The concrete UserInteraction is told this activity is current. OnDestroy clears it
            // only while it still points here.
            _userInteraction = Mvx.Resolve<IUserInteraction>();
            ((UserInteraction)_userInteraction).CurrentActivity = this;
            LoadGlobalToolbarMenu();
            // The WebView stays hidden, and its page loads go through JgWebViewClient.
            _tokenLoader = (WebView) FindViewById(Resource.Id.webview_homeActivityLoginToken);
            _tokenLoader.Visibility = Android.Views.ViewStates.Gone;
            _tokenLoader.SetWebViewClient(new JgWebViewClient());
            var bindingSet = this.CreateBindingSet<TabbedHomeView, TabbedHomeViewModel>();
            // vm => vm binds the view model itself, so applying the set invokes the
            // TabbedHomeViewModel setter.
            bindingSet.Bind(this).For(v => v.TabbedHomeViewModel).To(vm => vm);
            bindingSet.Apply();

            HandlePushNotification();
        }

        /// <summary>
        /// Runs only when IsPlayServicesAvailable is true. It starts the registration service on
        /// each creation, then inspects the launching Intent's extras for a notification payload.
        /// </summary>
        void HandlePushNotification()
        {
            
            if (IsPlayServicesAvailable())
            {
                // Start IntentService to register this application with GCM.
                var intent = new Android.Content.Intent(this, typeof(RegistrationIntentService));
                StartService(intent);
                // A null Intent or an Intent without extras skips payload handling. The
                // registration service has already been started either way.
                Bundle extras = this.Intent != null ? this.Intent.Extras : null;
                if (extras != null)
                {
                    {
                        try
                        {
                            var payload = NotificationHelper.GetNotificationPayload(extras);

                            // Receive silent payload
                            if (!string.IsNullOrEmpty(payload.Message) && payload.PushNotificationType != PushNotificationType.None)
                            {
                                // A payload with text and a type other than None goes to the push
                                // service. An empty Message satisfies neither this branch nor the
                                // analytics one.
                                Mvx.Resolve<IPushNotificationsService>().ReceivedRemoteNotification(payload, false);
                            }

                            // Fire analytics event
                            if (!string.IsNullOrEmpty(payload.Message) && payload.PushNotificationType == PushNotificationType.None)
                            {
                                // A payload with text but type None is logged as a
                                // ShortcutNotification analytics event. Each payload field becomes
                                // a string property; DonationId and the two flags are converted
                                // with ToString.
                                var message = new AnalyticsEventMessage(this, VELDAZA.Mobile.Core.Services.Interfaces.AnalyticsEvent.ShortcutNotification);
                                message.EventProperties.Add("message", payload.Message);
                                message.EventProperties.Add("donationId", payload.DonationId.ToString());
                                message.EventProperties.Add("pageShortName", payload.PageShortName);
                                message.EventProperties.Add("cfpageshortname", payload.CrowdfundingPageShortName);
                                message.EventProperties.Add("showOwnFundraisingPage", payload.ShowOwnFundraisingPage.ToString());
                                message.EventProperties.Add("showOwnCrowdfundingPage", payload.ShowOwnCrowdfundingPage.ToString());
                                message.EventProperties.Add("correlationReference", payload.CorrelationReference);

                                // Published on the MvvmCross messenger. The analytics subscriber
                                // is not in this class.
                                Messenger.Publish(message);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Payload parsing and dispatch failures are logged and not rethrown,
                            // so OnCreate still completes.
                            LogException(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called from the TabbedHomeViewModel setter. It registers the fragment manager with the
        /// presenter and subscribes this view to home and profile events.
        /// </summary>
        private void SetupViewModelEvents()
        {

            // The resolved presenter must be a CustomDroidPresenter, because
            // RegisterFragmentManager, ShowFragment and PopAllBackStack are members of that type.
            _viewPresenter = (CustomDroidPresenter)Mvx.Resolve<IMvxAndroidViewPresenter>();
            // The fragment manager is registered together with an initial HomeView bound to the
            // cached home model, so Home is the first tab shown.
            _viewPresenter.RegisterFragmentManager(this.SupportFragmentManager, new HomeView
                {
                    ViewModel = _homeViewModel
                });

            // Removing before adding keeps a single subscription when the setter runs again with
            // the same model.
            _homeViewModel.HandleLoginToken -= HandleLoginToken;
            _homeViewModel.HandleLoginToken += HandleLoginToken;
            
            if (_profileViewModel != null)
            {
                _profileViewModel.ProfileHeaderViewModel.ProfileImageFinishUploading -= HandleProfileImageFinishUploading;
                _profileViewModel.ProfileHeaderViewModel.ProfileImageFinishUploading += HandleProfileImageFinishUploading;
            }
        }

        /// <summary>
        /// async void handler with six independent request-code branches, each also needing
        /// Result.Ok. Every branch has its own handling, and the outer catch swallows anything that
        /// escapes, including failures after an await.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);

                // Add new cover photo result
                if (requestCode == (int)IntentRequestCode.RequestCodeProfilePictureCamera && resultCode == Result.Ok)
                {
                    try
                    {
                        // Camera result for the profile image. It reads the latest captured
                        // picture already scaled and passes the bytes to the profile header's
                        // upload command.
                        var photoBinary = await (Mvx.Resolve<IFileSystemService>() as FileSystemService).GetScaledLatestPictureCapturedAsync();
                        if (photoBinary != null)
                        {
                            (((TabbedHomeViewModel)ViewModel).ProfileTabViewModel as ProfileViewModel)?.ProfileHeaderViewModel?.UploadProfileImageCommand?.Execute(photoBinary);
                        }
                    }
                    catch (NullReferenceException)
                    {
                        // A NullReferenceException gets the "upload" alert and is not logged. Any
                        // other exception gets the "add" alert and is logged.
                        this.UIInteraction.Alert("Sorry we could not upload your picture. Please try again later.", (Action)null);
                    }
                    catch (Exception ex)
                    {
                        this.UIInteraction.Alert("Sorry we could not add your picture. Please try again later.", (Action)null);
                        LogException(ex);
                    }    
                }

                // Change cover photo from file
                if (requestCode == (int)IntentRequestCode.RequestCodeProfilePictureChooser && resultCode == Result.Ok && data?.Data != null)
                {
                    try
                    {
                        byte[] imageBinary;

                        // Reads the whole chosen content URI into a byte array before decoding, so
                        // the raw bytes exist even if the later processing fails.
                        using (var photoStream = ContentResolver.OpenInputStream(data.Data))
                        using (var ms = new MemoryStream())
                        {
                            photoStream.CopyTo(ms);
                            imageBinary = ms.ToArray();
                        }

                        try
                        {
                            var fileSystemService = Mvx.Resolve<IFileSystemService>() as FileSystemService;
                            // Decodes, then scales down through FileSystemService before any
                            // orientation correction.
                            var bitmap = await Android.Graphics.BitmapFactory.DecodeByteArrayAsync(imageBinary, 0, imageBinary.Length);
                            bitmap = fileSystemService.ScaleBitmapDownIfTooBig(bitmap);

                            // Orientation is corrected only on API level 19 and above, and only
                            // when AndroidPathService resolves the URI to a file path.
                            if ((int)Build.VERSION.SdkInt >= 19)
                            {
                                // Fix orientation
                                var path = AndroidPathService.GetPath(this, data.Data);
                                {
                                    if (path != null)
                                    {
                                        bitmap = fileSystemService.FixOrientation(path, bitmap);
                                    }
                                }
                            }

                            // Re-encodes the processed bitmap as PNG, replacing the raw bytes. PNG
                            // is lossless, so the quality value 100 has no effect.
                            using (var scaledStream = new MemoryStream())
                            {
                                bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, scaledStream);
                                imageBinary = scaledStream.ToArray();
                                // The native bitmap is released right after compression, and the
                                // reference is set to null.
                                bitmap.Dispose(); // delete java reference
                                bitmap = null;
                            }
                        }
                        catch (Java.Lang.OutOfMemoryError)
                        {
                            // If decoding, scaling or compressing throws OutOfMemoryError,
                            // IOException or NullReferenceException, imageBinary still holds the
                            // unprocessed bytes, and those are uploaded below.
                            GC.Collect();
                        }
                        catch (IOException)
                        {
                           
                        }
                        catch (NullReferenceException)
                        {
                        }

                        // imageBinary comes from MemoryStream.ToArray, which returns an array even
                        // when the stream is empty.
                        if (imageBinary != null)
                        {
                            (((TabbedHomeViewModel)ViewModel).ProfileTabViewModel as ProfileViewModel)?.ProfileHeaderViewModel?.UploadProfileImageCommand?.Execute(imageBinary);
                        }
                    }
                    catch (NullReferenceException)
                    {
                        this.UIInteraction.Alert("Sorry we could not upload your picture. Please try again later.", (Action)null);
                    }
                    catch (Exception ex)
                    {
                        this.UIInteraction.Alert("Sorry we could not add your picture. Please try again later.", (Action)null);
                        LogException(ex);
                    }
                }
                
                // Add images to gallery from camera
                if (requestCode == (int)IntentRequestCode.RequestCodeFundraisingPictureCamera && resultCode == Result.Ok)
                {
                    try
                    {
                        // Camera result for a fundraising gallery. It uses the same scaled-capture
                        // source as the profile camera branch.
                        var photoBinary = await (Mvx.Resolve<IFileSystemService>() as FileSystemService).GetScaledLatestPictureCapturedAsync();
                        if (photoBinary != null)
                        {
                            // Fragments are taken from the presenter's registered manager, not
                            // from this activity's SupportFragmentManager.
                            var fragments = _viewPresenter.FragmentManager.Fragments.OfType<MvxFragment>();
                            if (fragments != null && fragments.Any())
                            {
                                // Picks the last fragment whose view model is exactly
                                // FundraisingViewModel. Subclasses do not match because GetType is
                                // compared for equality.
                                var fundraisingViewModel = fragments
                                    .LastOrDefault(f => f.ViewModel?.GetType() == typeof(FundraisingViewModel))?.ViewModel as FundraisingViewModel;

                                var currentUser = await Mvx.Resolve<IUserService>().GetCurrentUser();
                                // Images are added only when the current user's ConsumerId equals
                                // the page owner's. A null FundraisingPage throws here and ends in
                                // the "upload" alert.
                                if (currentUser != null && fundraisingViewModel != null && currentUser.ConsumerId == fundraisingViewModel.FundraisingPage.ConsumerId)
                                {
                                    fundraisingViewModel?.AddImagesToGalleryCommand?.Execute(new System.Collections.Generic.List<byte[]> {photoBinary});
                                }
                            }
                        }
                    }
                    catch (NullReferenceException)
                    {
                        this.UIInteraction.Alert("Sorry we could not upload your picture. Please try again later.", (Action)null);
                    }
                    catch (Exception ex)
                    {
                        this.UIInteraction.Alert("Sorry we could not add your picture. Please try again later.", (Action)null);
                        LogException(ex);
                    }    
                }

                // Add images to gallery from file
                if (requestCode == (int)IntentRequestCode.RequestCodeFundraisingPictureChooser && resultCode == Result.Ok && data?.Data != null)
                {
                    try
                    {
                        byte[] imageBinary;

                        // Chooser result for a fundraising gallery. It repeats the profile
                        // chooser's read, decode, scale, orient and PNG steps.
                        var fileSystemService = Mvx.Resolve<IFileSystemService>() as FileSystemService;

                        using (var photoStream = ContentResolver.OpenInputStream(data.Data))
                        using (var ms = new MemoryStream())
                        {
                            photoStream.CopyTo(ms);
                            imageBinary = ms.ToArray();
                        }

                        try
                        {
                            var bitmap = await Android.Graphics.BitmapFactory.DecodeByteArrayAsync(imageBinary, 0, imageBinary.Length);
                            bitmap = fileSystemService.ScaleBitmapDownIfTooBig(bitmap);

                            if ((int)Build.VERSION.SdkInt >= 19)
                            {
                                // Fix orientation
                                var path = AndroidPathService.GetPath(this, data.Data);
                                {
                                    if (path != null)
                                    {
                                        bitmap = fileSystemService.FixOrientation(path, bitmap);
                                    }
                                }
                            }

                            using (var scaledStream = new MemoryStream())
                            {
                                bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, scaledStream);
                                imageBinary = scaledStream.ToArray();
                                bitmap.Dispose(); // delete java reference
                                bitmap = null;
                            }
                        }
                        catch (Java.Lang.OutOfMemoryError)
                        {
                            // As in the profile chooser branch, these catches fall through with
                            // the raw chosen bytes.
                            GC.Collect();
                        }
                        catch (IOException)
                        {
                        }
                        catch (NullReferenceException)
                        {
                        }

                        // The gallery lookup and the ownership check run only after the image is
                        // prepared. This differs from the camera branch, which checks ownership
                        // right after reading the capture.
                        if (imageBinary != null)
                        {
                            var fragments = _viewPresenter.FragmentManager.Fragments.OfType<MvxFragment>();
                            if (fragments != null && fragments.Any())
                            {
                                var fundraisingViewModel = fragments
                                    .LastOrDefault(f => f.ViewModel?.GetType() == typeof(FundraisingViewModel))?.ViewModel as FundraisingViewModel;

                                // A second await inside this async void handler, so the view and
                                // the presenter may have changed by the time it resumes.
                                var currentUser = await Mvx.Resolve<IUserService>().GetCurrentUser();
                                if (currentUser != null && fundraisingViewModel != null && currentUser.ConsumerId == fundraisingViewModel.FundraisingPage.ConsumerId)
                                {
                                    // The command receives a one-element list, matching the camera
                                    // branch.
                                    fundraisingViewModel?.AddImagesToGalleryCommand?.Execute(
                                        new System.Collections.Generic.List<byte[]>
                                        {
                                            imageBinary
                                        });
                                }
                            }
                        }
                    }
                    catch (NullReferenceException)
                    {
                        this.UIInteraction.Alert("Sorry we could not upload your picture. Please try again later.", (Action)null);
                    }
                    catch (Exception ex)
                    {
                        this.UIInteraction.Alert("Sorry we could not add your picture. Please try again later.", (Action)null);
                        LogException(ex);
                    }
                }

                // open Fundraising page
                if (requestCode == (int)IntentRequestCode.RequestBrowserForFundraisingDonation && resultCode == Result.Ok)
                {
                    // Browser return for a fundraising donation. It opens the page named by the
                    // "pageshortname" extra, and a blank or whitespace name does nothing.
                    if (data?.Extras != null)
                    {
                        string pageShortName = data.GetStringExtra("pageshortname");
                        if (!string.IsNullOrWhiteSpace(pageShortName))
                        {
                            var request = MvxViewModelRequestFactory.GetFundraisingRequest(pageShortName, FundraisingPageScrollToSection.None, SelectedTab.Modal, LoaderOptions.HideTabbar);
                            // The request carries "__CLEAR_STACK__" set to "true" for the
                            // presenter. The charity branch sets the same value.
                            request.PresentationValues["__CLEAR_STACK__"] = "true";
                            var presenter = Mvx.Resolve<IMvxAndroidViewPresenter>();
                            presenter.Show(request);
                        }
                    }
                }

                // open Charity page
                if (requestCode == (int)IntentRequestCode.RequestBrowserForCharityDonation && resultCode == Result.Ok)
                {
                    if (data?.Extras != null)
                    {
                        // 0 is the GetIntExtra default, so a missing or zero "charityid" opens
                        // nothing.
                        int charityId = data.GetIntExtra("charityid", 0);
                        if (charityId != 0)
                        {
                            var request = MvxViewModelRequestFactory.GetCharityRequest(charityId.ToString(), SelectedTab.Modal, LoaderOptions.HideTabbar);
                            request.PresentationValues["__CLEAR_STACK__"] = "true";
                            var presenter = Mvx.Resolve<IMvxAndroidViewPresenter>();
                            presenter.Show(request);
                        }
                    }
                }
            }
            catch (Exception)
            {
                /* Do nothing */
            }
        }

        /// <summary>
        /// Called after a permission request made with one of the picker request codes. The same
        /// code is reused for the launched picker, so OnActivityResult routes its result to the
        /// matching branch.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            switch (requestCode)
            {
                case (int)IntentRequestCode.RequestCodeProfilePictureCamera: case (int)IntentRequestCode.RequestCodeFundraisingPictureCamera:
                    // A single denied permission cancels the launch. An empty grantResults array
                    // skips the loop and the camera is launched.
                    foreach (var result in grantResults)
                    {
                        if (result == Android.Content.PM.Permission.Denied)
                        {
                            return;
                        }
                    }

                    StartActivityForResult(IntentFactory.CreateCameraChooserIntent(), requestCode);
                    break;

                // Same rule as the camera case, but it launches the file chooser. Other request
                // codes fall through the switch and do nothing.
                case (int)IntentRequestCode.RequestCodeProfilePictureChooser: case (int)IntentRequestCode.RequestCodeFundraisingPictureChooser:
                    foreach (var result in grantResults)
                    {
                        if (result == Android.Content.PM.Permission.Denied)
                        {
                            return;
                        }
                    }

                    StartActivityForResult(IntentFactory.CreateFileChooserIntent(), requestCode);
                    break;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The presenter reference is dropped here, so a later toolbar tap on this instance
            // would find it null.
            _viewPresenter = null;
            // The screen that replaced this one (get started, after a log-out) is already the
            // current activity by now and keeps it.
            if (((UserInteraction)_userInteraction).CurrentActivity == this)
                ((UserInteraction)_userInteraction).CurrentActivity = null;
            // A collection is forced on destroy, after the references above are released.
            GC.Collect();
        }

        /// <summary>
        /// Inflates the global menu into the bottom toolbar, highlights Home, gives each child
        /// group an equal-width layout, and attaches the tab-switch handler. A layout without the
        /// toolbar skips all of this.
        /// </summary>
        public void LoadGlobalToolbarMenu()
        {
            var bottomNavigationBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.navigationmenu);

            if (bottomNavigationBar == null)
            {
                return;
            }

            bottomNavigationBar.InflateMenu(Resource.Menu.global_menu);

            // Filters are cleared on all three icons first, so only the one set next stays tinted.
            bottomNavigationBar.Menu.FindItem(Resource.Id.menuHome).Icon.ClearColorFilter();
            bottomNavigationBar.Menu.FindItem(Resource.Id.menuSearch).Icon.ClearColorFilter();
            bottomNavigationBar.Menu.FindItem(Resource.Id.menuProfile).Icon.ClearColorFilter();

            bottomNavigationBar.Menu.FindItem(Resource.Id.menuHome).Icon.SetColorFilter(Android.Graphics.Color.ParseColor(ActiveTabColour), Android.Graphics.PorterDuff.Mode.SrcAtop);

            // space the text evenly
            int childCount = bottomNavigationBar.ChildCount;
            // Example: a 1080-pixel-wide screen gives 1080 - 40 - 40 = 1000 pixels for the toolbar
            // groups.
            int itemWidth = Resources.DisplayMetrics.WidthPixels;

            itemWidth = itemWidth - 40 - 40; // take out of each side

            Android.Support.V7.Widget.Toolbar.LayoutParams textViewLayoutParams =
            new Android.Support.V7.Widget.Toolbar.LayoutParams(itemWidth, Android.Views.ViewGroup.LayoutParams.WrapContent);

            // Find the view groups in the toolbar so we can resize them to
            // have text alignment
            for (int i = 0; i < childCount; i++)
            {
                var childView = bottomNavigationBar.GetChildAt(i);
                // Only ViewGroup children are resized. Other direct children of the toolbar keep
                // their layout.
                if (childView is Android.Views.ViewGroup)
                {
                    // put all the text views in the width available and with equal weight
                    // so the alignment is evenly spaced

                    // all of the items have text however only some have an icon too
                    // we have to space all of the items the same, regardless of icon/no icon

                    var childTextView = (Android.Views.ViewGroup)childView;
                    // One LayoutParams instance is shared by every child group, so all of them get
                    // the same width.
                    childTextView.LayoutParameters = textViewLayoutParams;

                    int icount = childTextView.ChildCount;

                    // Create the layout params with equal weights so the text area is exactly the same and aligns nicely
                    Android.Support.V7.Widget.ActionMenuView.LayoutParams itemLayoutParams
                    = new Android.Support.V7.Widget.ActionMenuView.LayoutParams(
                        itemWidth / icount, Android.Views.ViewGroup.LayoutParams.WrapContent)
                    {
                        Weight = 1.0f
                    };

                    for (int k = 0; k < icount; k++)
                    {
                        childTextView.GetChildAt(k).LayoutParameters = itemLayoutParams;
                    }
                }
            }

            // On each tap the handler clears all icon tints, tints the tapped item, and then
            // either shows that tab's fragment or resets the tab.
            bottomNavigationBar.MenuItemClick += (object sender, Android.Support.V7.Widget.Toolbar.MenuItemClickEventArgs e) =>
            {
                bottomNavigationBar.Menu.FindItem(Resource.Id.menuHome).Icon.ClearColorFilter();
                bottomNavigationBar.Menu.FindItem(Resource.Id.menuSearch).Icon.ClearColorFilter();
                bottomNavigationBar.Menu.FindItem(Resource.Id.menuProfile).Icon.ClearColorFilter();

                var tabbedViewModel = ViewModel as TabbedHomeViewModel;
                int itemID = e.Item.ItemId;

                switch (e.Item.ItemId)
                {
                    case Resource.Id.menuHome:
                        bottomNavigationBar.Menu.FindItem(Resource.Id.menuHome).Icon.SetColorFilter(Android.Graphics.Color.ParseColor(ActiveTabColour), Android.Graphics.PorterDuff.Mode.SrcAtop);

                        // Tapping a different tab shows a new fragment bound to that tab's model,
                        // and nothing is shown if the view model is not a TabbedHomeViewModel.
                        if (itemID != _activeTab)
                        {
                            if (tabbedViewModel != null)
                                _viewPresenter.ShowFragment(new HomeView { ViewModel = tabbedViewModel.HomeTabViewModel }, false);
                        }
                        else
                        {
                            // Tapping the active tab again pops the whole back stack. Only when no
                            // stack remains does it scroll the existing HomeView to the top.
                            _viewPresenter.PopAllBackStack();
                            if (!_viewPresenter.HasBackStack)
                                ((SupportFragmentManager.Fragments.FirstOrDefault(f => f != null && f.GetType() == typeof(HomeView))) as HomeView)?.ScrollToTop();
                        }
                        break;

                    case Resource.Id.menuSearch:
                        bottomNavigationBar.Menu.FindItem(Resource.Id.menuSearch).Icon.SetColorFilter(Android.Graphics.Color.ParseColor(ActiveTabColour), Android.Graphics.PorterDuff.Mode.SrcAtop);

                        // Same rule as Home: a new SearchView on switch, otherwise pop and scroll
                        // the existing one.
                        if (itemID != _activeTab)
                        {
                            if (tabbedViewModel != null)
                                _viewPresenter.ShowFragment(new SearchView { ViewModel = tabbedViewModel.SearchTabViewModel }, false);
                        }
                        else
                        {
                            _viewPresenter.PopAllBackStack();
                            if (!_viewPresenter.HasBackStack)
                                ((SupportFragmentManager.Fragments.FirstOrDefault(f => f != null && f.GetType() == typeof(SearchView))) as SearchView)?.ScrollToTop();
                        }
                        break;

                    case Resource.Id.menuProfile:
                        bottomNavigationBar.Menu.FindItem(Resource.Id.menuProfile).Icon.SetColorFilter(Android.Graphics.Color.ParseColor(ActiveTabColour), Android.Graphics.PorterDuff.Mode.SrcAtop);

                        // Same rule for the profile tab.
                        if (itemID != _activeTab)
                        {
                            if (tabbedViewModel != null)
                                _viewPresenter.ShowFragment(new ProfileView { ViewModel = tabbedViewModel.ProfileTabViewModel }, false);
                        }
                        else
                        {
                            _viewPresenter.PopAllBackStack();
                            if (!_viewPresenter.HasBackStack)
                                ((SupportFragmentManager.Fragments.FirstOrDefault(f => f != null && f.GetType() == typeof(ProfileView))) as ProfileView)?.ScrollToTop();
                        }
                        break;
                }

                // Updated for any tapped item, including ids outside the three cases, after the
                // switch has compared against the previous value.
                _activeTab = itemID;
            };
        }

        /// <summary>
        /// Handler for the home model's HandleLoginToken event. It loads the token's auth URL into
        /// the hidden WebView.
        /// </summary>
        public void HandleLoginToken(object sender, LoginTokenEventArgs e)
        {
            // A trailing slash on the root is trimmed first: a root "R/" with token "T" becomes
            // "R/auth/T", the same as a root of "R".
            string url = String.Format("{0}/auth/{1}", e.JgWebsiteRoot.TrimEnd('/'), e.Token);

            // WebView calls must run on the UI thread, and this event may be raised from another
            // thread.
            RunOnUiThread(() =>
            {
                _tokenLoader.LoadUrl(url);
            });
        }

        /// <summary>
        /// Runs when the profile header reports that an upload finished. It deletes the captured
        /// image files through FileSystemService, and async void means any exception not caught
        /// here is not observed by a caller.
        /// </summary>
        private async void HandleProfileImageFinishUploading(object sender, EventArgs e)
        {
            try
            {
                // ConfigureAwait(false) lets the rest of the method resume off the UI thread, so
                // no UI work may follow this await.
                await (Mvx.Resolve<IFileSystemService>() as FileSystemService).DeleteCapturedImagesAsync().ConfigureAwait(false);
            }
            catch (NullReferenceException)
            {
                // Sometimes this isn't available so just swallow the error
            }
            catch (TaskCanceledException)
            {
                // ignore cancellation errors because of how we use await
            }
            catch (Exception ex)
            {
                // Failures other than a missing service or a cancellation are logged and not
                // rethrown.
                LogException(ex);
            }
        }
    }
}
