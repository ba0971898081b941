/*
 * A fragment that lists a fundraising page's donations through a bound adapter and asks its view
 * model for more when the list is scrolled to its last row. OnCreateView inflates the layout and
 * wires the list, and OnActivityCreated then binds IsLoading to the view model's
 * LoadingMoreDonations, so the progress bar follows each load. When scrolling settles, a
 * memory-release message is published. On resume the list jumps to the last donation, and on
 * destroy the view references are dropped and a garbage collection is forced.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;

using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V7.AppCompat.Widget;

using Fragment = Android.Support.V4.App.Fragment;

using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.Messages.Api;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using VELDAZA.Mobile.Droid.Adapters;
using VELDAZA.Mobile.Droid.Controls;
using VELDAZA.Mobile.Droid.Messages;

namespace VELDAZA.Mobile.Droid.Views
{
    public class AllFundraisingPageDonationsView : BaseFragment
    { 
        View                         _view;
        MvxAppCompatListView         _listView;
        FundraisingDontationsAdapter _listAdapter;
        ProgressBar                  _loading;
        bool                         _isLoading;

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                // The setter reads _loading, so a binding update arriving before OnCreateView
                // would throw; Invisible rather than Gone keeps the bar's space, so the list does
                // not shift when loading toggles.
                _isLoading = value;
                _loading.Visibility = _isLoading ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        public AllFundraisingPageDonationsViewModel DonationsViewModel { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.fundraising_all_donations_page, null);
            _loading = _view.FindViewById<JgProgressBar>(Resource.Id.progressBar);


            // The root is padded down by the status bar height only on API 19 and above.
            if (18 < (int)Android.OS.Build.VERSION.SdkInt)
                _view.SetPadding(0, GetStatusBarHeight(), 0, 0);

            // No menu resource and no click handler are passed for this toolbar.
            AddToolbar(_view, Resource.Id.toolbar, 0, null);

            _listView = _view.FindViewById<MvvmCross.Droid.Support.V7.AppCompat.Widget.MvxAppCompatListView> (Resource.Id.fundraising_donations_listview);
            _listView.Scroll += ListView_Scroll;
            _listView.ScrollStateChanged += ListView_ScrollStateChanged;
            // The adapter is given this fragment's binding context, so its rows bind against the
            // same context as the page.
            _listAdapter = new FundraisingDontationsAdapter(this.Context, (MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext)this.BindingContext);
            _listView.Adapter = _listAdapter;

            return _view;
        }

        private void ListView_ScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            // Each time scrolling settles to idle, a RequestMemoryReleaseMessage is published with
            // this fragment as sender.
            if (ScrollState.Idle == e.ScrollState)
            {
                Messenger.Publish(new RequestMemoryReleaseMessage(this));
            }
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The cast yields null for any other view model type, and both OnResume and
            // ListView_Scroll dereference DonationsViewModel.
            DonationsViewModel = ViewModel as AllFundraisingPageDonationsViewModel;

            // Initial binding
            var bindingSet = this.CreateBindingSet<AllFundraisingPageDonationsView, AllFundraisingPageDonationsViewModel>();
            // Binding by the property name "IsLoading" makes the setter run on every
            // LoadingMoreDonations change.
            bindingSet.Bind(this)
                .For("IsLoading")
                .To(vm => vm.LoadingMoreDonations);
            bindingSet.Apply();
        }

        public override void OnResume()
        {
            base.OnResume();
            // Posting defers SetSelection until the list has been laid out; with 10 donations it
            // selects position 9.
            _listView.Post(() => _listView.SetSelection(DonationsViewModel.Donations.Count - 1));
        }

        private void ListView_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {
            // Example: first visible 12 plus 8 visible gives 20; if the adapter reports 20 items,
            // the view model holds 20 and no load is running, the command runs. Requiring both
            // counts stops a request while adapter and view model disagree, and the
            // LoadingMoreDonations check stops repeats from consecutive scroll events.
            var latestPosition = e.FirstVisibleItem + e.VisibleItemCount;
            if (latestPosition == e.TotalItemCount  && 
                latestPosition == DonationsViewModel.Donations.Count &&
                !DonationsViewModel.LoadingMoreDonations
            )
            {
                DonationsViewModel.LoadMoreDonationsCommand.Execute(null);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The views are dropped here so they can be collected, and GC.Collect then forces a
            // collection at once.
            _view        = null;
            _listAdapter = null;
            _listView    = null;
            _loading     = null;
            this.Toolbar = null;
            System.GC.Collect();
        }
    }
}
