/*
 * The feed tab fragment. Its list gets a FeedAdapter built on the fragment's binding context, a
 * pull-down runs the refresh command, and reaching the last rows runs the load-more command. The
 * refresh spinner is stopped on the UI thread when the view model reports that a refresh has
 * finished.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.AppCompat.Widget;
using VELDAZA.Mobile.Core.ViewModels.Tabs;
using VELDAZA.Mobile.Droid.Adapters;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// The feed tab: the feed cards through FeedAdapter; pulling down refreshes the feed and
    /// scrolling to its end loads more.
    /// </summary>
    public class HomeView : BaseFragment
    {
        private MvxAppCompatListView _listView;
        private Controls.JgSwipeRefreshLayout _pullToRefresh;

        public HomeViewModel HomeViewModel => ViewModel as HomeViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.view_home, null);
            view.SetPadding(0, GetStatusBarHeight(), 0, 0);

            _pullToRefresh = view.FindViewById<Controls.JgSwipeRefreshLayout>(Resource.Id.pullToRefresh);
            _pullToRefresh.Refresh += (sender, e) => HomeViewModel?.RefreshFeedCommand.Execute(null);

            _listView = view.FindViewById<MvxAppCompatListView>(Resource.Id.feed_list);
            _listView.Adapter = new FeedAdapter(Context, (IMvxAndroidBindingContext)BindingContext);
            _listView.Scroll += ListView_Scroll;

            if (HomeViewModel != null)
            {
                // Removing the handler before adding it keeps a single subscription when the view
                // is created again for the same view model, so the handler does not run twice per
                // refresh.
                HomeViewModel.DataRefreshComplete -= HomeViewModel_DataRefreshComplete;
                HomeViewModel.DataRefreshComplete += HomeViewModel_DataRefreshComplete;
            }
            return view;
        }

        private void HomeViewModel_DataRefreshComplete(object sender, EventArgs e)
        {
            // Activity is null once the fragment is detached, and then nothing is posted.
            Activity?.RunOnUiThread(() =>
            {
                if (_pullToRefresh != null) _pullToRefresh.Refreshing = false;
            });
        }

        /// <summary>
        /// With 20 items, the first visible at 15 and 5 visible, 15 + 5 &gt;= 20 triggers loading.
        /// An empty list triggers nothing.
        /// </summary>
        private void ListView_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {
            // The last card on screen asks for the next page of the feed.
            if (e.TotalItemCount > 0 && e.FirstVisibleItem + e.VisibleItemCount >= e.TotalItemCount)
                HomeViewModel?.LoadMoreFeedItems.Execute(null);
        }

        public void ScrollToTop()
        {
            _listView?.SmoothScrollToPosition(0);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Detaching here and clearing the fields ends the view model's link to this fragment
            // and its views.
            if (HomeViewModel != null)
                HomeViewModel.DataRefreshComplete -= HomeViewModel_DataRefreshComplete;
            _listView = null;
            _pullToRefresh = null;
        }
    }
}
