/*
 * A fragment that runs a search screen against SearchViewModel. Each edit in the search box is
 * copied into SearchTerm. Submitting a non-empty query runs SearchCommand, shows the progress bar
 * and hides the keyboard. The view model's SearchCompleted event hides the progress bar again.
 * Results appear in a bound list whose SearchAdapter also handles item clicks, with a stub shown
 * while the list is empty. The fields are filled in OnCreateView, so the query callbacks and
 * ScrollToTop depend on it having run.
 */
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using VELDAZA.Mobile.Droid.Views;
using VELDAZA.Mobile.Droid.Controls;
using Android.Widget;
using VELDAZA.Mobile.Core.ViewModels.Tabs;
using MvvmCross.Binding.Droid.BindingContext;
using System;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Platform;
using MvvmCross.Plugins.File;
using MvvmCross.Plugins.Json;
using VELDAZA.Mobile.Core;
using Android.Graphics;
using Android.Content.Res;
using Android.Support.V4.Graphics.Drawable;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using MvvmCross.Droid.Support.V7.AppCompat.Widget;
using SQLite.Net.Interop;
using SQLite.Net.Platform.XamarinAndroid;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Helpers;

namespace VELDAZA.Mobile.Droid
{
    public class SearchView
        : BaseFragment, Android.Widget.SearchView.IOnQueryTextListener
    {
        private View _view;
        private ImageView _imageView;
        private MvxAppCompatListView _listView;
        private SearchAdapter _listAdapter;
        private Android.Widget.SearchView _searchView;
        private ProgressBar _progressBar;

        /// <summary>
        /// Reads the base ViewModel through an "as" cast, so it is null when the ViewModel is of
        /// any other type; the setter writes straight to the base ViewModel.
        /// </summary>
        public SearchViewModel SearchViewModel
        {
            get
            {
                return ViewModel as SearchViewModel;
            }
            set
            {
                ViewModel = value;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // BindingInflate uses the fragment's binding context, so the bindings declared in the
            // layout attach to this view model; no parent is passed.
            _view = this.BindingInflate(Resource.Layout.jg_search, null);
            // Pushes all content down by the status bar height so that it starts below the bar.
            _view.SetPadding(0, GetStatusBarHeight(), 0, 0);
            _searchView = _view.FindViewById<Android.Widget.SearchView>(Resource.Id.search_input);
            _searchView.SetOnQueryTextListener(this);
            // Tapping anywhere on the collapsed search box gives it focus and expands it to its
            // text field, not only when the icon is hit.
            _searchView.Click += (sender, e) => 
            {
              _searchView.RequestFocus();
                _searchView.Iconified = false;
            };
            // The adapter shares the fragment's binding context, so each result row binds against
            // the same data context.
            _listAdapter = new SearchAdapter(this.Context, (IMvxAndroidBindingContext)BindingContext);
            _listView = _view.FindViewById<MvxAppCompatListView>(Resource.Id.search_results);
            _listView.Adapter = _listAdapter;
            _listView.EmptyView = _view.FindViewById<ViewStub>(Resource.Id.TextViewStub);
            // The same adapter object also acts as the item click listener.
            _listView.OnItemClickListener = _listAdapter;
            // The view is looked up as JgProgressBar but is stored and used only as a plain
            // ProgressBar.
            _progressBar = _view.FindViewById<JgProgressBar>(Resource.Id.searchProgressBar);
            // The handler below hides the progress bar whenever the view model reports that a
            // search has finished.
            SearchViewModel.SearchCompleted += SearchViewModel_SearchCompleted;
            
            return _view;
        }

        void SearchViewModel_SearchCompleted(object sender, SearchCompletedEventArgs e)
        {
            _progressBar.Visibility = ViewStates.Invisible;
        }

        public bool OnQueryTextSubmit(string query)
        {
            // Returning false for an empty query leaves it to the widget's default handling. A
            // non-empty query returns true, which marks the submit as handled.
            if(string.IsNullOrEmpty(query))
            {
                return false;
            }

            // The string "searchView" is passed as the command parameter exactly as written; the
            // search text itself reaches the view model through SearchTerm.
            SearchViewModel.SearchCommand.Execute("searchView");
            _progressBar.Visibility = ViewStates.Visible;
            // Hides the soft keyboard using the window token of the search widget.
            InputMethodManager inputMethodManager = (InputMethodManager)this.Context.GetSystemService(Android.Content.Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(_searchView.WindowToken, 0);
            return true;
        }

        public bool OnQueryTextChange(string searchTerm)
        {
            // Runs on every text change, so SearchTerm already holds the full text by the time a
            // submit runs the command.
            SearchViewModel.SearchTerm = searchTerm;
            return true;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
        }

        public void ScrollToTop()
        {
            // The null-conditional call makes this a no-op before OnCreateView has run or after
            // OnDestroy has cleared the list.
            _listView?.SmoothScrollToPosition(0);
        }

        public override void OnDestroy()
        {
            // Drops the view references only after the base teardown, and then forces a garbage
            // collection.
            base.OnDestroy();
            _imageView = null;
            _searchView = null;
            _listView = null;
            _view = null;

            System.GC.Collect();
        }
    }
}
