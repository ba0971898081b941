/*
 * Profile tab fragment that shows a list with two tabs, Pages and Donations, both backed by one
 * ProfileAdapter. The tab headings and the adapter's context-change callback keep the view model's
 * current tab and the heading style in step. Scroll events show or hide a floating tab bar and, on
 * the Donations tab, request the next page of donations when the last row comes into view.
 * Refresh-complete events from the view models stop the pull-to-refresh spinner and swap in fresh
 * data.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Profile;
using VELDAZA.Mobile.Core.ViewModels.Tabs;
using VELDAZA.Mobile.Droid.Adapters;
using VELDAZA.Mobile.Droid.Messages;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Support.V7.AppCompat.Widget;
using System;
using System.Linq;

namespace VELDAZA.Mobile.Droid.Views
{
    public class ProfileView : BaseFragment
    {
        private MvxAppCompatListView _listView;
        private ProfileAdapter _listAdapter;
        private Controls.JgSwipeRefreshLayout _pullToRefresh;
        private View _profileTabBar;
        private TextView _pagesTabHeading;
        private TextView _donationsTabHeading;
        private View _view;
        /// <summary>
        /// 1-based page of donations loaded so far; reset to 1 after a pull to refresh.
        /// </summary>
        private int _currentDonationsPageNumber = 1;
        private ProgressBar _loading;
        private bool _isLoadingNextDonationPage;
        private ProfileViewModel _profileViewModel;

        /// <summary>
        /// Setting this also shows or hides the loading spinner once the view exists, so it doubles
        /// as the paging lock.
        /// </summary>
        public bool IsLoadingNextDonationPage
        {
            get { return _isLoadingNextDonationPage; }
            set
            {
                _isLoadingNextDonationPage = value;
                if (_loading == null) return;
                _loading.Visibility = _isLoadingNextDonationPage ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        public ProfileViewModel ProfileViewModel
        {
            // Falls back to the bound ViewModel when nothing has been assigned explicitly.
            get { return _profileViewModel ?? ViewModel as ProfileViewModel; }
            set { _profileViewModel = value; }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Runs the base Mixpanel setup and analytics initialisation; its returned view is
            // discarded in favour of the bound layout below.
            base.OnCreateView(inflater, container, savedInstanceState);
            this.EnsureBindingContextIsSet(savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.ProfileFragment, null);
            // Top padding equal to the status bar height keeps content below it.
            _view.SetPadding((0), GetStatusBarHeight(), (0), (0));
            _loading = _view.FindViewById<Controls.JgProgressBar>(Resource.Id.loading);
            _view.FindViewById<ImageButton>(Resource.Id.btnSettings).SetColorFilter(new Color(Android.Support.V4.Content.ContextCompat.GetColor(Context, Resource.Color.jg_blue)), PorterDuff.Mode.SrcAtop);

            _pullToRefresh = _view.FindViewById<Controls.JgSwipeRefreshLayout>(Resource.Id.pullToRefresh);
            _profileTabBar = _view.FindViewById(Resource.Id.profile_tabbar);
            _pagesTabHeading = _view.FindViewById<TextView>(Resource.Id.pages_tab_heading);
            // Removing before adding keeps a single handler attached if the view is created again.
            _pagesTabHeading.Click -= PagesTab_Click;
            _pagesTabHeading.Click += PagesTab_Click;

            _donationsTabHeading = _view.FindViewById<TextView>(Resource.Id.donations_tab_heading);
            _donationsTabHeading.Click -= DonationsTab_Click;
            _donationsTabHeading.Click += DonationsTab_Click;

            _listView = _view.FindViewById<MvxAppCompatListView>(Resource.Id.profile_event_list_view);
            _listView.Scroll += ListView_Scroll;
            _listView.ScrollStateChanged += ListView_ScrollStateChanged;

            _listAdapter = new ProfileAdapter(Context, (IMvxAndroidBindingContext)BindingContext);
            // When the adapter switches tab, the view model is told the new context and the
            // heading highlight is redrawn.
            _listAdapter.ProfileViewModelContextChanged = () =>
                                                        {
                                                            ProfileViewModel.ProfileViewModelContext = _listAdapter.ProfileViewModelContext;
                                                            RefreshTabHeadingStyle();
                                                        };

            _listView.Adapter = _listAdapter;
            return _view;
        }

        private void DonationsTab_Click(object sender, EventArgs e)
        {
            _listAdapter.ProfileViewModelContext = ProfileViewModelContext.Donations;
        }

        private void PagesTab_Click(object sender, EventArgs e)
        {
            _listAdapter.ProfileViewModelContext = ProfileViewModelContext.Pages;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            _listView?.Dispose();
            _listView = null;

            _view?.Dispose();
            _view = null;

            // Drops the native list and root view references, then forces a garbage collection.
            GC.Collect();
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Without a ViewModel of its own, the fragment borrows the profile tab view model from
            // the hosting activity's tabbed home view model.
            if (ViewModel == null)
            {
                var homeViewModel = (Activity as MvxAppCompatActivity)?.ViewModel as TabbedHomeViewModel;
                if (homeViewModel != null) ViewModel = homeViewModel.ProfileTabViewModel as ProfileViewModel;
            }
            ProfileViewModel = ViewModel as ProfileViewModel;

            var set = this.CreateBindingSet<ProfileView, ProfileViewModel>();
            set.Bind(this).For(v => v.ProfileViewModel).To(vm => vm);
            set.Apply();

            if (ProfileViewModel != null)
            {
                // Unsubscribe-then-subscribe so repeated activity creation leaves exactly one
                // handler per event.
                ProfileViewModel.PagesAndDonationsViewModel.DataRefreshComplete -= PagesAndDonationRefreshComplete;
                ProfileViewModel.PagesAndDonationsViewModel.DataRefreshComplete += PagesAndDonationRefreshComplete;
                ProfileViewModel.DataRefreshComplete -= ProfileDataRefreshComplete;
                ProfileViewModel.DataRefreshComplete += ProfileDataRefreshComplete;
            }

            // Starts the list on the Pages tab.
            _listAdapter.ProfileViewModelContext = ProfileViewModelContext.Pages;
        }

        private void ListView_ScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            if (e.ScrollState == ScrollState.Idle)
            {
                Messenger.Publish(new RequestMemoryReleaseMessage(this));
            }
        }

        private void ListView_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {
            // While the first row is on screen, the tab bar shows only once that row's bottom edge
            // has scrolled up to the tab bar's height or higher, e.g. bar 120px and row bottom
            // 100px gives Visible.
            if (e.FirstVisibleItem == 0)
            {
                if (((ViewGroup)e.View)?.GetChildAt(0) == null) return;
                _profileTabBar.Visibility = ((ViewGroup)e.View).GetChildAt(0).Bottom <= _profileTabBar.Height ? ViewStates.Visible
                                                                                                              : ViewStates.Invisible;
            }
            else
            {
                _profileTabBar.Visibility = ViewStates.Visible;
            }

            // Paging applies only on the Donations tab and never while a page request is pending.
            if (IsLoadingNextDonationPage || ProfileViewModel.ProfileViewModelContext != ProfileViewModelContext.Donations) return;

            var visibleItemCount = e.FirstVisibleItem + e.VisibleItemCount;
            // Continues only when the last visible row is the last item in both the list and the
            // view model's ItemsSource.
            if (visibleItemCount != e.TotalItemCount || visibleItemCount != ProfileViewModel.ItemsSource.Count)
                return;

            // Stops paging once the loaded count falls more than two pages short of the expected
            // total: page 3 with 20 donations gives 75 - 20 = 55 > 50, so nothing is requested;
            // page 1 with 25 gives 0, so page 2 is fetched.
            if (_currentDonationsPageNumber * 25 - ProfileViewModel.PagesAndDonationsViewModel.DonationListViewModel.Donations.Count > 50)
            {
                IsLoadingNextDonationPage = false;
            }
            else
            {
                IsLoadingNextDonationPage = true;
                _currentDonationsPageNumber++;
                ProfileViewModel.PagesAndDonationsViewModel.GetMoreDonationsCommand.Execute(_currentDonationsPageNumber);
                // Subscribed per request; the handler removes itself when the page arrives.
                ProfileViewModel.PagesAndDonationsViewModel.GetMoreDonationsFinished += PagesAndDonationsViewModel_GetMoreDonationsFinished;
            }
        }

        public void ScrollToTop()
        {
            _listView?.SmoothScrollToPosition(0);
        }

        private void PagesAndDonationsViewModel_GetMoreDonationsFinished(object sender, EventArgs args)
        {
            // Reasserts the Donations context and releases the paging lock so the next scroll to
            // the end can fetch again.
            ProfileViewModel.ProfileViewModelContext = ProfileViewModelContext.Donations;
            IsLoadingNextDonationPage = false;
            ProfileViewModel.PagesAndDonationsViewModel.GetMoreDonationsFinished -= PagesAndDonationsViewModel_GetMoreDonationsFinished;
        }

        public void RefreshTabHeadingStyle()
        {
            _listAdapter.RefreshTabStyle(_profileTabBar);
        }

        private void ProfileDataRefreshComplete(object sender, EventArgs e)
        {
            // A pull to refresh reloads the donations from their first page.
            if (_pullToRefresh.Refreshing) _currentDonationsPageNumber = 1;
            // Hides the spinner whether the refresh came from a pull or from elsewhere.
            _pullToRefresh.Refreshing = false;
        }

        private void PagesAndDonationRefreshComplete(object sender, EventArgs e)
        {
            // The event may come from a background thread, so the view model swap runs on the UI
            // thread; it is skipped when the fragment has no activity.
            Activity?.RunOnUiThread(() =>
                                    {
                                        var pagesViewModel = sender as PagesAndDonationsViewModel;
                                        if (pagesViewModel != null) ProfileViewModel.PagesAndDonationsViewModel = pagesViewModel;
                                    });
        }
    }
}
