/*
 * Hosts a fundraising page screen as an MvvmCross fragment: it builds the layout, binds view
 * properties to a FundraisingViewModel, and forwards taps, toolbar items and keyboard actions to
 * that view model's commands and properties. Bindings drive the view through property setters: the
 * edit-mode flags open the keyboard on the matching field, OwnPage shows or hides owner-only menu
 * items, and FundraisingPage slides in the donate button. A list adapter holds the current tab
 * (donations or updates) and reports each change back to the view model, which restyles the tab
 * headings. List scrolling fades the header image, swaps the toolbar between transparent and
 * white, and pins a sticky tab bar. View-model events refresh the list, close the screen or show
 * toasts.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using VELDAZA.Mobile.Droid.Adapters;
using VELDAZA.Mobile.Droid.Controls;
using VELDAZA.Mobile.Droid.Services;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using VELDAZA.Mobile.Core.Models;
using MvvmCross.Droid.Support.V7.AppCompat.Widget;
using VELDAZA.Mobile.Core.Converters;
using Android.Views.Animations;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Animation;

namespace VELDAZA.Mobile.Droid.Views
{
	/// <summary>
	/// Views are found and wired in OnCreateView and bound in OnActivityCreated; the Android
	/// lifecycle calls them in that order, so every field that a binding targets is already set
	/// when the bindings are applied.
	/// </summary>
	public class FundraisingView : BaseFragment
	{
		#region Properties

		public FundraisingViewModel FundraisingViewModel
   		{
			// Prefers the instance pushed in by the binding and falls back to the fragment's
			// ViewModel cast, which is null if that is not a FundraisingViewModel.
			get => _fundraisingViewModel ?? ViewModel as FundraisingViewModel;

			set
			{
				_fundraisingViewModel = value;

 				// A null value is stored but does not set up events, because SetupViewModelEvents
 				// reads members of the view model.
 				if (_fundraisingViewModel is null)
    				return;

				SetupViewModelEvents();
			}
   		}

		public FundraisingPageDetails FundraisingPage
   		{
			get => _fundraisingPage;

			set
			{
	 			_fundraisingPage = value;

				if(_fundraisingPage != null)
				{
					// Runs the slide-in on the first non-null page, and runs it again while the
					// button's Top is still 0, which is the case before the button has been laid
					// out.
					if(!_isDonateButtonDisplayed ||_donateButton.Top == 0)
					{
						DisplayDonateButton();
						_isDonateButtonDisplayed = true;
					}
				}
   			}
		}

		/// <summary>
		/// Bound one way from the view model and read in OnResume to decide whether to scroll the
		/// list toward the donations.
		/// </summary>
		public bool ShowDonationsImmediately
		{
			get => _showDonationsImmediately;
			set =>_showDonationsImmediately = value;
		}

		public TextView DonationsTabCount => _donationsTabCount;

		public bool EditingPageTitleMode
		{
			get => _editingPageTitleMode;

			set 
			{
				_editingPageTitleMode = value;

				// Only the change to true is acted on; closing the editor and hiding the keyboard
				// are done by the HideEditPage* methods.
				if(_editingPageTitleMode)
					ShowKeyBoard(_pageTitleEditText);
			} 
		}
		public bool EditingPageTargetMode
		{
			get => _editingPageTargetMode;

			set 
			{
				_editingPageTargetMode = value;

				if(_editingPageTargetMode)
					ShowKeyBoard(_pageTargetEditText);
			} 
		}
		public bool EditingPageOfflineAmountMode
		{
			get => _editingPageOfflineAmountMode;

			set 
			{
				_editingPageOfflineAmountMode = value;

				if(_editingPageOfflineAmountMode)
					ShowKeyBoard(_pageOfflineEditText);
			} 
		}
		public bool EditingPageSummaryMode
		{
			get => _editingPageSummaryMode;

			set 
			{
				_editingPageSummaryMode = value;

				// Focus goes to the "what" field; the "why" field is reached through its Next IME
				// action.
				if(_editingPageSummaryMode)
					ShowKeyBoard(_pageSummaryWhatEditText);
			} 
		}

		public bool? OwnPage
		{
			get => _ownPage;

			set
			{
				// A null from the view model counts as not the owner, so owner-only items are
				// hidden until ownership is known.
				_ownPage = value ?? false;
				Toolbar?.Menu?.FindItem(Resource.Id.action_notification_preferences)?.SetVisible(_ownPage);
				Toolbar?.Menu?.FindItem(Resource.Id.action_post_update)?.SetVisible(_ownPage);
				Toolbar?.Menu?.FindItem(Resource.Id.action_edit)?.SetVisible(_ownPage);
				Toolbar?.Menu?.FindItem(Resource.Id.action_edit_offline_total)?.SetVisible(_ownPage);
				Toolbar?.Menu?.FindItem(Resource.Id.action_page_options)?.SetVisible(_ownPage);
				var page = FundraisingViewModel?.FundraisingPage;
				// Reopen is offered only to the owner of a loaded page that is not Active or whose
				// expiry date is before today; for example, an Active page that expired yesterday
				// still shows the item.
				Toolbar?.Menu?.FindItem(Resource.Id.action_reopen_page)?.SetVisible(_ownPage && page != null && (page.Status != FundraisingPageStatus.Active || page.ExpiryDate.Date < DateTime.Today));
			}
		}

		#endregion

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// Inflates through the MvvmCross binding context so bindings declared in the layout
			// resolve against this fragment's view model.
			_view = this.BindingInflate (Resource.Layout.FundraisingView, null);

			// On API 19 and above the root is padded down by the status bar height, so content
			// starts below the status bar instead of behind it.
			if((int)Android.OS.Build.VERSION.SdkInt >= 19)
				_view.SetPadding (0, GetStatusBarHeight (), 0, 0);

			AddToolbar (_view, Resource.Id.toolbar, Resource.Menu.fundraising, Toolbar_MenuItemClick);

			_primaryImage = _view.FindViewById<JgImageView> (Resource.Id.fundraisingPrimaryImage);

			_pullToRefresh = _view.FindViewById<JgSwipeRefreshLayout> (Resource.Id.pullToRefresh);

			// Converts 110 dp to pixels so the refresh spinner appears below the toolbar area;
			// with density 3 the end offset is 330 px.
			_pullToRefresh.SetProgressViewOffset (false, 0, (int)(110 * Resources.DisplayMetrics.Density));

			_fundraisingTabBar = _view.FindViewById (Resource.Id.StickyHeader);

			_updatesTabHeading = _view.FindViewById<TextView> (Resource.Id.updatesTabHeading);
			// Removing the handler before adding it keeps one subscription if this code runs again
			// for the same view object.
			_updatesTabHeading.Click -= UpdatesTab_Click;
			_updatesTabHeading.Click += UpdatesTab_Click;

			_donationsTabHeading = _view.FindViewById<FrameLayout> (Resource.Id.donationsTabHeading);
			_donationsTabHeading.Click -= DonationsTab_Click;
			_donationsTabHeading.Click += DonationsTab_Click;

			_donationsTabCount = _view.FindViewById<TextView> (Resource.Id.donationsTabCount);

			_listView = _view.FindViewById<MvxAppCompatListView>(Resource.Id.fundraisingItemList);
			_listView.Scroll += ListView_Scroll;
					
			// The adapter keeps the selected tab; its callback copies that tab into the view model
			// and restyles the headings, so both tab clicks and programmatic changes go through
			// the same path.
			_listAdapter = new FundraisingAdapter (Context, (IMvxAndroidBindingContext)BindingContext);

			_listAdapter.FundraisingViewModelContextChanged = () =>
			{
				FundraisingViewModel.FundraisingViewModelContext = _listAdapter.FundraisingViewModelContext;
				RefreshTabHeadingStyle ();
			};

			_listView.Adapter = _listAdapter;

			_donateButtonContainer = _view.FindViewById<FrameLayout> (Resource.Id.donateButtonContainer);
			_donateButton = _view.FindViewById<Button>(Resource.Id.fundraisingDonateButton);
			// A null transformation method makes the button show its text as given rather than in
			// capitals.
			_donateButton.TransformationMethod = null;
			
			_pageTitleEditLayout = _view.FindViewById<FrameLayout>(Resource.Id.pageTitleEditLayout);
			// Tapping the dimmed area around an editor cancels the edit in the same way as its
			// cancel button.
			_pageTitleEditLayout.Click += (sender , e) => { HideEditPageTitleView(); };
			
			_pageTargetEditLayout = _view.FindViewById<FrameLayout>(Resource.Id.pageTargetEditLayout);
			_pageTargetEditLayout.Click += (sender , e) => { HideEditPageTargetView(); };

			_pageOfflineEditLayout = _view.FindViewById<FrameLayout>(Resource.Id.pageOfflineEditLayout);
			_pageOfflineEditLayout.Click += (sender , e) => { HideEditPageOfflineView(); };

			_pageSummaryEditLayout = _view.FindViewById<FrameLayout>(Resource.Id.pageSummaryEditLayout);
			_pageSummaryEditLayout.Click += (sender , e) => { HideEditPageSummaryView(); };

			_cancelPageTitleEditButton = _view.FindViewById<ImageButton>(Resource.Id.cancelPageTitleEditButton);
			_cancelPageTitleEditButton.Click += (sender , e) => { HideEditPageTitleView(); };

			_cancelPageTargetEditButton = _view.FindViewById<ImageButton>(Resource.Id.cancelPageTargetEditButton);
			_cancelPageTargetEditButton.Click += (sender , e) => { HideEditPageTargetView(); };

			_cancelPageOfflineEditButton = _view.FindViewById<ImageButton>(Resource.Id.cancelPageOfflineEditButton);
			_cancelPageOfflineEditButton.Click += (sender , e) => { HideEditPageOfflineView(); };

			_cancelPageSummaryEditButton = _view.FindViewById<ImageButton>(Resource.Id.cancelPageSummaryEditButton);
			_cancelPageSummaryEditButton.Click += (sender , e) => { HideEditPageSummaryView(); };
			
			_pageTitleEditText = _view.FindViewById<EditText>(Resource.Id.pageTitleEdittext);
            _pageTitleEditText.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
			// Input is capped at 60 characters for the title, 15 for each amount and 50 for each
			// summary field.
			_pageTitleEditText.SetFilters(new IInputFilter[] {new InputFilterLengthFilter(60)});
            _pageTitleEditText.EditorAction += PageTitleEditText_EditorAction;

			_pageTargetEditText = _view.FindViewById<EditText>(Resource.Id.pageTargetEdittext);
            _pageTargetEditText.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
			_pageTargetEditText.SetFilters(new IInputFilter[] {new InputFilterLengthFilter(15)});
            _pageTargetEditText.EditorAction += PageTargetEditText_EditorAction;

			_pageOfflineEditText = _view.FindViewById<EditText>(Resource.Id.pageOfflineEdittext);
            _pageOfflineEditText.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
			_pageOfflineEditText.SetFilters(new IInputFilter[] {new InputFilterLengthFilter(15)});
            _pageOfflineEditText.EditorAction += PageOfflineEditText_EditorAction;

			_pageSummaryWhatEditText = _view.FindViewById<EditText>(Resource.Id.pageSummaryWhatEdittext);
            // The summary fields use Next and have no editor-action handler, so a summary is saved
            // only through its save button.
            _pageSummaryWhatEditText.ImeOptions = Android.Views.InputMethods.ImeAction.Next;
			_pageSummaryWhatEditText.SetFilters(new IInputFilter[] {new InputFilterLengthFilter(50)});

			_pageSummaryWhyEditText = _view.FindViewById<EditText>(Resource.Id.pageSummaryWhyEdittext);
            _pageSummaryWhyEditText.ImeOptions = Android.Views.InputMethods.ImeAction.Next;
			_pageSummaryWhyEditText.SetFilters(new IInputFilter[] {new InputFilterLengthFilter(50)});

			_savePageTitleEditButton = _view.FindViewById<Button>(Resource.Id.savePageTitleEditButton);
			_savePageTitleEditButton.Click += (sender , e) => { SavePageTitle(); };
			
			_savePageTargetEditButton = _view.FindViewById<Button>(Resource.Id.savePageTargetEditButton);
			_savePageTargetEditButton.Click += (sender , e) => { SavePageTarget(); };

			_savePageOfflineEditButton = _view.FindViewById<Button>(Resource.Id.savePageOfflineEditButton);
			_savePageOfflineEditButton.Click += (sender , e) => { SavePageOffline(); };

			_savePageSummaryEditButton = _view.FindViewById<Button>(Resource.Id.savePageSummaryEditButton);
			_savePageSummaryEditButton.Click += (sender , e) => { SavePageSummary(); };
		
			return _view;	
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated (savedInstanceState);

			// Applied here rather than in OnCreateView because the adapter and DonationsTabCount
			// must already exist when these bindings are created.
			var set = this.CreateBindingSet<FundraisingView, FundraisingViewModel> ();

			// Binding the whole view model to the property runs its setter, which subscribes the
			// view-model events.
			set.Bind (this).For (v => v.FundraisingViewModel).To (vm => vm);
			set.Bind (this).For (v => v.OwnPage).To (vm => vm.OwnPage);
            set.Bind (_listAdapter).For ("FundraisingViewModel").To (vm => vm);
			set.Bind (this).For (v => v.ShowDonationsImmediately).To (vm => vm.ShowDonationsImmediately);
			set.Bind (this).For (v => v.EditingPageTitleMode).To (vm => vm.EditingPageTitleMode);
			set.Bind (this).For (v => v.EditingPageTargetMode).To (vm => vm.EditingPageTargetMode);
			set.Bind (this).For (v => v.EditingPageOfflineAmountMode).To (vm => vm.EditingPageOfflineAmountMode);
			set.Bind (this).For (v => v.EditingPageSummaryMode).To (vm => vm.EditingPageSummaryMode);
			set.Bind (this).For (v => v.FundraisingPage).To (vm => vm.FundraisingPage);
			// The donation count is shown as text through NumberToKConverter.
			set.Bind (DonationsTabCount).For (v => v.Text).To (vm => vm.NumberOfDonations).WithConversion(new VELDAZA.Mobile.Core.NumberToKConverter(), null);

			set.Apply();
		}

		/// <summary>
		/// Cancelling clears the pending value as well as the mode, so the next edit starts from
		/// the value that the toolbar handler seeds.
		/// </summary>
		private void HideEditPageTitleView()
		{
			HideKeyBoard();
			FundraisingViewModel.EditingPageTitleMode = false; 
			FundraisingViewModel.UpdatedPageTitle = null;
		}

		private void HideEditPageTargetView()
		{
			HideKeyBoard();
			FundraisingViewModel.EditingPageTargetMode = false; 
			FundraisingViewModel.UpdatedTargetAmount = null;
		}

		private void HideEditPageOfflineView()
		{
			HideKeyBoard();
			FundraisingViewModel.EditingPageOfflineAmountMode = false; 
			FundraisingViewModel.UpdatedOfflineAmount = null;
		}

		private void HideEditPageSummaryView()
		{
			HideKeyBoard();
			FundraisingViewModel.EditingPageSummaryMode = false; 
			FundraisingViewModel.UpdatedSummaryWhat = null;
			FundraisingViewModel.UpdatedSummaryWhy = null;
		}

		private void SavePageTitle()
		{
			// Title, target, offline and summary saves run only when OwnPage is true; a null or
			// false value makes the tap do nothing.
			if (FundraisingViewModel.OwnPage.HasValue && FundraisingViewModel.OwnPage.Value)
			{ 
				HideKeyBoard();

				// An unchanged title closes the editor and clears the pending value; a non-blank
				// field still runs the save command afterwards.
				if(FundraisingViewModel.UpdatedPageTitle == FundraisingViewModel.PageTitle)
				{
					FundraisingViewModel.EditingPageTitleMode = false; 
					FundraisingViewModel.UpdatedPageTitle = null;
				}

				if (!string.IsNullOrWhiteSpace(_pageTitleEditText.Text))
					FundraisingViewModel?.SavePageTitle?.Execute(null);
			}
		}

		private void SavePageTarget()
		{
			if (FundraisingViewModel.OwnPage.HasValue && FundraisingViewModel.OwnPage.Value)
			{ 
				HideKeyBoard();
				decimal textValue = FundraisingViewModel.FundraisingPage.FundraisingTarget;

				// A parsed value becomes the pending target for the save command; text that does
				// not parse leaves the pending target unchanged.
				if(decimal.TryParse(_pageTargetEditText.Text, out textValue))
					FundraisingViewModel.UpdatedTargetAmount = textValue;

				// For example, with a target of 500 and "500" in the field, the editor closes, and
				// the save command is still run because the text is not blank.
				if(textValue == FundraisingViewModel.FundraisingPage.FundraisingTarget)
					HideEditPageTargetView();
			
				if (!string.IsNullOrWhiteSpace(_pageTargetEditText.Text))
					FundraisingViewModel?.SavePageTarget?.Execute(null);
			}
		}

		private void SavePageOffline()
		{
			if (FundraisingViewModel.OwnPage.HasValue && FundraisingViewModel.OwnPage.Value)
			{ 
				HideKeyBoard();
				decimal textValue = FundraisingViewModel.FundraisingPage.TotalRaisedOffline;

				if(decimal.TryParse(_pageOfflineEditText.Text, out textValue))
					FundraisingViewModel.UpdatedOfflineAmount = textValue;

				if(textValue == FundraisingViewModel.FundraisingPage.TotalRaisedOffline)
					HideEditPageOfflineView();
			
				if (!string.IsNullOrWhiteSpace(_pageOfflineEditText.Text))
					FundraisingViewModel?.SavePageOfflineAmount?.Execute(null);
			}
		}

		private void SavePageSummary()
		{
			if (FundraisingViewModel.OwnPage.HasValue && FundraisingViewModel.OwnPage.Value)
			{ 
				HideKeyBoard();

				// Both fields have to match the page for the edit to count as unchanged; then the
				// editor closes and no save command runs.
				if(FundraisingViewModel.UpdatedSummaryWhat == FundraisingViewModel.FundraisingPage.PageSummaryWhat &&
					FundraisingViewModel.UpdatedSummaryWhy == FundraisingViewModel.FundraisingPage.PageSummaryWhy)
				{
					HideEditPageSummaryView();
					return;
				}
				FundraisingViewModel?.SavePageSummary?.Execute(null);
			}
		}

		#region Events

		private void PageTitleEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Only Done saves; these fields are set to show Done in OnCreateView.
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
                SavePageTitle();
        }

		private void PageTargetEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
                SavePageTarget();
        }

		private void PageOfflineEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
                SavePageOffline();
        }

		private void ShowKeyBoard(View view)
		{
            if (view is null)
				return;

            // The field is focused first because the soft keyboard attaches to the focused view.
            view.RequestFocus();
            ((InputMethodManager)base.Activity.GetSystemService (Context.InputMethodService)).ShowSoftInput (view, Android.Views.InputMethods.ShowFlags.Implicit);
		}

		private void HideKeyBoard()
		{
			((InputMethodManager)base.Activity.GetSystemService (Context.InputMethodService)).HideSoftInputFromWindow (_view.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
		}

		private void SetupViewModelEvents()
   		{
		   // Only a concrete BrowserService is given the activity as context and set up for
		   // donations to this page's short name; any other implementation is left unchanged.
		   _browserService = FundraisingViewModel.BrowserService as BrowserService;
		   if (_browserService != null)
		   {
			   _browserService.Context = base.Activity;
			   _browserService.SetupForFundraisingDonation(FundraisingViewModel.PageShortName);
		   }

		   // Each handler is removed before it is added, so running the view-model setter again
		   // does not give double callbacks.
		   FundraisingViewModel.PageRefreshCompleted -= PageRefreshComplete;
		   FundraisingViewModel.PageRefreshCompleted += PageRefreshComplete;
		   FundraisingViewModel.PageLoadedIsCancelled -= PageLoadedIsCancelled;
		   FundraisingViewModel.PageLoadedIsCancelled += PageLoadedIsCancelled;
		   FundraisingViewModel.DonationCompleted -= DonationCompleted;
		   FundraisingViewModel.DonationCompleted += DonationCompleted;
		   FundraisingViewModel.PostedFundraisingUpdate -= PostedFundraisingUpdate;
		   FundraisingViewModel.PostedFundraisingUpdate += PostedFundraisingUpdate;
		   FundraisingViewModel.PageDeleted -= PageDeleted;
		   FundraisingViewModel.PageDeleted += PageDeleted;
		   FundraisingViewModel.PageReopened -= PageReopened;
		   FundraisingViewModel.PageReopened += PageReopened;
   		}

		private void PageDeleted(object sender, EventArgs e) =>
			base.Activity?.RunOnUiThread(() => FragmentManager?.PopBackStackImmediate());

		private void PageReopened(object sender, PageReopendEventArgs e)
		{
			if (!e.Success)
				return;
			// After a successful reopen the reopen item is hidden right away, without waiting for
			// OwnPage to be set again.
			Toolbar?.Menu?.FindItem(Resource.Id.action_reopen_page)?.SetVisible(false);
			UserInteraction.Toast("Your page is open again.", ToastStyle.Notice, ToastDuration.Long);
		}

		private void ReopenPageDialog_Click(object sender, DialogClickEventArgs e)
		{
			// The index follows the list in the toolbar handler: 0, 1 and 2 pick week, month and
			// year, 3 opens a date picker, and 4 (Cancel) does nothing.
			if (e.Which < 3)
				FundraisingViewModel?.ReopenPageByExtension?.Execute(new[] { ExtensionPeriod.Week, ExtensionPeriod.Month, ExtensionPeriod.Year }[e.Which]);
			else if (e.Which == 3)
				new DatePickerDialog(Context, (s, d) => FundraisingViewModel?.ReopenPageBySpecificDate?.Execute(d.Date), DateTime.Today.Year, DateTime.Today.Month - 1, DateTime.Today.Day).Show();
		}

		/// <summary>
		/// Changing the adapter's tab also updates the view model and the heading style through the
		/// adapter callback.
		/// </summary>
		private void PostedFundraisingUpdate(object s, EventArgs e) =>
			_listAdapter.FundraisingViewModelContext = FundraisingViewModelContext.Updates;

		private void DonationCompleted(object sender, DonationCompletedEventArgs e)
		{
			try
			{
				// Only a positive new donation id starts the refresh flag and the scroll.
				if (e.NewDonationId > 0)
					((Activity)base.Activity)?.RunOnUiThread(() =>
					{
						FundraisingViewModel.DonationIsRefreshing = true;
						_listView.SmoothScrollToPosition(3);
					});
			}
			catch
			{
				//Udpdating the UI if the view is destroyed will throw an error
			}
		}

		public override async void OnResume()
		{
			base.OnResume ();

			if (ShowDonationsImmediately) 
			{
				try
				{
					if (base.Activity is null || !IsAdded)
         				return;

      				// After the two-second wait, ConfigureAwait(false) can resume off the UI
      				// thread, so the scroll is posted back to it.
      				await Task.Delay(2000).ConfigureAwait(false);

					((Activity)base.Activity).RunOnUiThread( () => 
					{
						_listView.SmoothScrollToPosition(3);
					});
				}
				catch(NullReferenceException)
				{
				}
			}
		}

		private void PageLoadedIsCancelled(object sender, EventArgs e)
		{
			// Invisible hides the donate button but keeps its space in the layout.
			_donateButtonContainer.Visibility = ViewStates.Invisible;
			UserInteraction.Toast("Sorry! It looks like this page used to exist, but has been closed.", ToastStyle.Bad, ToastDuration.Long);
		}

		private void DisplayDonateButton()
   		{
			_donateButtonContainer.Visibility = ViewStates.Visible;

			var toolbarTop = 0;
			
			// Looks two levels up the view hierarchy for a toolbar with the actionToolbar id;
			// without that grandparent toolbarTop stays 0 and the fallback below is used.
			var parent = this.View?.Parent?.Parent as ViewGroup;

			if(parent != null)
			{
				var toolbar = parent.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.actionToolbar);

				if(toolbar != null && toolbar.Height != 0 && toolbar.Top != 0)
				{
					toolbarTop = toolbar.Top;
					if((int)Android.OS.Build.VERSION.SdkInt >= 19)
						toolbarTop -= GetStatusBarHeight();
				}
				else
					toolbarTop = Resources.DisplayMetrics.HeightPixels - 160;
			}

			((Activity)base.Activity).RunOnUiThread(() =>
			{
				var heightOfScreen = Resources.DisplayMetrics.HeightPixels;

				// Moves the container below the screen first so the animation slides it up from
				// off screen.
				_donateButtonContainer.SetY(heightOfScreen);

				// Places the button 52 dp above the toolbar's top; for example, toolbarTop 1750 at
				// density 3 gives 1750 − 156 = 1594.
				var translationToY = toolbarTop - 52 * Resources.DisplayMetrics.Density;

				// A zero or negative result, as when toolbarTop is 0, falls back to 160 px above
				// the screen bottom.
				if(translationToY <= 0)
					translationToY = (int)(Resources.DisplayMetrics.HeightPixels - 160);

				_donateButtonContainer.Animate()
					.SetInterpolator(new DecelerateInterpolator())
					.SetDuration(700)
					.Y(translationToY);
			});
   		}

		private void PageRefreshComplete(object sender, EventArgs e)
		{
			// The layout is null after OnDestroy, so a late refresh event is ignored.
			if (_pullToRefresh == null)
				return;

			_pullToRefresh.Refreshing = false;
		}

		private void DonationsTab_Click(object sender, EventArgs e) =>
        	_listAdapter.FundraisingViewModelContext = FundraisingViewModelContext.Donations;

		private void UpdatesTab_Click(object sender, EventArgs e) =>
        	_listAdapter.FundraisingViewModelContext = FundraisingViewModelContext.Updates;

		/// <summary>
		/// Called from the adapter callback after each tab change so the sticky tab bar shows the
		/// current selection.
		/// </summary>
		public void RefreshTabHeadingStyle() => _listAdapter.RefreshTabStyle(_fundraisingTabBar);

		private void Toolbar_MenuItemClick(object sender, Android.Support.V7.Widget.Toolbar.MenuItemClickEventArgs e)
		{
			if(e.Item.ItemId == Resource.Id.action_share)
			{
				IBrowserService browserService = Mvx.Resolve<IBrowserService>();

				// Starts from the view model's share URL and adds tracking query values, with one
				// code for the owner and another for everyone else.
				UriBuilder pageUri = new UriBuilder(FundraisingViewModel.GetPageSharingDetails(SharingProvider.AddToAny).Url);
				if(FundraisingViewModel.OwnPage.HasValue && FundraisingViewModel.OwnPage.Value)
					browserService.AddGATrackingInfoToQueryString(pageUri, "121");
				else
					browserService.AddGATrackingInfoToQueryString(pageUri, "122");

				var intent = Android.Support.V4.App.ShareCompat.IntentBuilder.From(base.Activity).SetType("text/plain").SetText(pageUri.Uri.AbsoluteUri).Intent;
				// This flag keeps the chosen share app from staying in this task when the task is
				// reset.
				intent.AddFlags(ActivityFlags.ClearWhenTaskReset);

				// The owner sees "your"; others see the owner's name made possessive by
				// PossessiveString.
				var name = FundraisingViewModel.OwnPage.HasValue && FundraisingViewModel.OwnPage.Value ?
					"your" : PossessiveString(FundraisingViewModel.FundraisingPage.Owner);
	
				// From API 22 a chooser can report the chosen app through an IntentSender, so a
				// broadcast to SharedViaAppReceiver carries the page short name and the ownership
				// flag.
				if((int)Android.OS.Build.VERSION.SdkInt >= 22)
				{
					var receiver = new Intent(base.Activity, typeof(SharedViaAppReceiver));
					receiver.PutExtra("pageShortName", FundraisingViewModel.PageShortName);
					receiver.PutExtra("isPageOwner", FundraisingViewModel.OwnPage.HasValue && FundraisingViewModel.OwnPage.Value);
					// UpdateCurrent with request code 0 reuses any matching pending intent and
					// replaces its extras, so the receiver gets this page's values.
					var pendingIntent = PendingIntent.GetBroadcast(base.Activity, 0, receiver, PendingIntentFlags.UpdateCurrent);
					this.StartActivity(Intent.CreateChooser(intent, $"Share {name} page link via", pendingIntent.IntentSender));
				}
				else
					this.StartActivity(Intent.CreateChooser(intent, $"Share {name} page link via"));
			}

			if(e.Item.ItemId == Resource.Id.action_post_update)
				FundraisingViewModel?.PostUpdateTappedCommand?.Execute("postUpdateBarButton");

			if(e.Item.ItemId == Resource.Id.action_notification_preferences)
				FundraisingViewModel?.EditNotificationsCommand?.Execute("editNotificationsBarButton");

			if(e.Item.ItemId == Resource.Id.action_page_options)
				FundraisingViewModel?.ShowPageOptionsCommand?.Execute(null);

			if(e.Item.ItemId == Resource.Id.action_reopen_page)
				new AlertDialog.Builder(Context)
					.SetTitle("Reopen your page")
					.SetItems(new string[] { "For a week", "For a month", "For a year", "Until a date", "Cancel" }, ReopenPageDialog_Click)
					.Show();

			if(e.Item.ItemId == Resource.Id.action_edit_title)
			{
				// Each edit item copies the current value into the pending field before opening
				// its editor, so the field starts filled and the save methods can tell when
				// nothing changed.
				FundraisingViewModel.UpdatedPageTitle = FundraisingViewModel.PageTitle;
				FundraisingViewModel.EditingPageTitleMode = true; 
			}

			if(e.Item.ItemId == Resource.Id.action_edit_story)
				FundraisingViewModel?.ShowEditStoryView?.Execute("editStoryBarButton");

			if(e.Item.ItemId == Resource.Id.action_edit_target)
			{
				FundraisingViewModel.UpdatedTargetAmount = FundraisingViewModel.FundraisingPage.FundraisingTarget;
				FundraisingViewModel.EditingPageTargetMode = true; 
			}

			if(e.Item.ItemId == Resource.Id.action_edit_offline_total)
			{
				FundraisingViewModel.UpdatedOfflineAmount = FundraisingViewModel.FundraisingPage.TotalRaisedOffline;
				FundraisingViewModel.EditingPageOfflineAmountMode = true; 
			}

			if(e.Item.ItemId == Resource.Id.action_edit_summary)
			{
				FundraisingViewModel.UpdatedSummaryWhat = FundraisingViewModel.FundraisingPage.PageSummaryWhat;
				FundraisingViewModel.UpdatedSummaryWhy = FundraisingViewModel.FundraisingPage.PageSummaryWhy;
				FundraisingViewModel.EditingPageSummaryMode = true; 
			}
		}

		/// <summary>
		/// Adds an apostrophe alone after a trailing lowercase "s" and "'s" otherwise: "James"
		/// gives "James'", "Anna" gives "Anna's", blank gives "". The check is ordinal, so "JAMES"
		/// gives "JAMES's".
		/// </summary>
		private string PossessiveString(string name)
		{
			if (string.IsNullOrWhiteSpace(name))
				return "";

			if (name.EndsWith("s", StringComparison.Ordinal))
				return $"{name}'";
			
			return $"{name}'s";
		}

		private void Toolbar_AnimationEnd(object sender, EventArgs e)
		{
			try
			{
				// Animations can end after the fragment has been detached; then nothing is
				// recoloured.
				if(!IsAdded)
            		return;

				// Branches on the opacity value that the background drawable reports: one value
				// gives white title and icons, the other gives the theme's text and icon colours.
				if(Toolbar.Background.Opacity == -2)
				{
					Toolbar.SetTitleTextColor((int)Android.Graphics.Color.White);
					Toolbar.NavigationIcon.SetColorFilter(Color.White, PorterDuff.Mode.SrcAtop);
					Toolbar.OverflowIcon.SetColorFilter(Color.White, PorterDuff.Mode.SrcAtop);
					Toolbar.Menu.FindItem(Resource.Id.action_share).Icon.SetColorFilter(Android.Graphics.Color.White, PorterDuff.Mode.SrcAtop);
					Toolbar.Menu.FindItem(Resource.Id.action_post_update).Icon.SetColorFilter(Android.Graphics.Color.White, PorterDuff.Mode.SrcAtop);
					Toolbar.Menu.FindItem(Resource.Id.action_edit).Icon.SetColorFilter(Android.Graphics.Color.White, PorterDuff.Mode.SrcAtop);
					Toolbar.Menu.FindItem(Resource.Id.action_notification_preferences).Icon.SetColorFilter(Android.Graphics.Color.White, PorterDuff.Mode.SrcAtop);
				}
				else if(Toolbar.Background.Opacity == -1)
				{
					Toolbar.SetTitleTextColor((int)new Color(ContextCompat.GetColor(Context, Resource.Color.primaryTextColor)));
					Toolbar.NavigationIcon.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.actionBarIconColor)), PorterDuff.Mode.SrcAtop);
					Toolbar.OverflowIcon.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.actionBarIconColor)), PorterDuff.Mode.SrcAtop);
					Toolbar.Menu.FindItem(Resource.Id.action_share).Icon.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.actionBarIconColor)), PorterDuff.Mode.SrcAtop);
					Toolbar.Menu.FindItem(Resource.Id.action_post_update).Icon.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.actionBarIconColor)), PorterDuff.Mode.SrcAtop);
					Toolbar.Menu.FindItem(Resource.Id.action_edit).Icon.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.actionBarIconColor)), PorterDuff.Mode.SrcAtop);
					Toolbar.Menu.FindItem(Resource.Id.action_notification_preferences).Icon.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.actionBarIconColor)), PorterDuff.Mode.SrcAtop);
				}
			}
			catch (Exception ex)
			{
				// Any error while recolouring, such as a missing menu item or icon, is caught and
				// ignored.
				var er = ex.Message;
				//Suppressing Errors
			}
		}
		#endregion

		#region ToolBar

		private bool TransParentToolbar
		{
			get => _transparentToolbar;
			set
			{
				// Animates only on a real change, so the many scroll events with the same state do
				// not restart the 400 ms animation.
				if(value != _transparentToolbar)
				{
					if(value)
						MakeToolbarTransparent();
					else
						MakeToolbarSolid();
				}
				_transparentToolbar = value; 
			}
		}

		private void MakeToolbarTransparent()
		{
			// ArgbEvaluator blends each colour channel; a plain int animation between white and
			// transparent would pass through unrelated colours.
			var animToTransparent = ObjectAnimator.OfInt(Toolbar, "backgroundColor", (int)Android.Graphics.Color.White, (int)Android.Graphics.Color.Transparent);
			animToTransparent.AnimationEnd += Toolbar_AnimationEnd;
			animToTransparent.SetDuration (400);
			animToTransparent.SetEvaluator (new ArgbEvaluator());
			animToTransparent.Start();
		}

		private void MakeToolbarSolid()
		{
			var animFromTransparent = ObjectAnimator.OfInt(Toolbar, "backgroundColor", (int)Android.Graphics.Color.Transparent, (int)Android.Graphics.Color.White);
			animFromTransparent.AnimationEnd += Toolbar_AnimationEnd;
			animFromTransparent.SetDuration (400);
			animFromTransparent.SetEvaluator (new ArgbEvaluator());				
			animFromTransparent.Start ();
		}

		#endregion

		private void ListView_Scroll(object sender, AbsListView.ScrollEventArgs e)
		{
			// While the header is the first visible item, the sticky tab bar is hidden and the
			// header image fades as it scrolls away.
			if (e.FirstVisibleItem == 0) 
			{
				// Scroll events can arrive before the list has any children; then there is nothing
				// to measure.
				if( ((ViewGroup)e.View)?.GetChildAt(0) == null)
					return;

				_fundraisingTabBar.Visibility = ViewStates.Invisible;
				
				var headerHeight = ((ViewGroup)e.View).GetChildAt(0).Height;
				var headerBottom = ((ViewGroup)e.View).GetChildAt(0).Bottom;
				var visibleHeaderheight = (int)(300 * Resources.DisplayMetrics.Density);
				//The closer headerBottom gets to visibleHeaderheight as it scrolls down the higher the scroll amount
				var alphaFraction = 1f - ((float)headerHeight - (float)headerBottom) / visibleHeaderheight;
				_primaryImage.Alpha =  alphaFraction;

				// At or below 0.65 the toolbar goes solid white; above it, transparent.
				if(alphaFraction <= 0.65)
					TransParentToolbar = false;
				else
					TransParentToolbar = true;
			}
			else
				_primaryImage.Alpha = 0;

			if (e.FirstVisibleItem == 1) 
			{
				var stickyHeaderBottom = _fundraisingTabBar.Bottom;

				// With the second item at the top, the sticky bar is shown once the first visible
				// child's bottom reaches the bar's own bottom edge.
				_fundraisingTabBar.Visibility = ((ViewGroup)e.View).GetChildAt(0).Bottom <= stickyHeaderBottom ? 
					ViewStates.Visible : ViewStates.Invisible;

			} 
			else if (e.FirstVisibleItem > 1) 
			{
				_fundraisingTabBar.Visibility = ViewStates.Visible;
				// Once the header is well out of view the toolbar is set to white directly and
				// recoloured by calling the animation-end handler with null arguments, which that
				// handler does not read.
				Toolbar.SetBackgroundColor (Color.White);
				Toolbar_AnimationEnd(null,null);
			}
		}

		public override void OnDestroy ()
		{
			base.OnDestroy ();
			// Stops the view model's message subscriptions when this fragment goes away.
			FundraisingViewModel?.UnsubscribeFromMessages();
			_pullToRefresh?.Dispose();
			_pullToRefresh = null;
			// The drawable is disposed and the image cleared before the reference is dropped, so
			// the bitmap is released with the view.
			_primaryImage?.Drawable?.Dispose();
			_primaryImage?.SetImageBitmap(null);
			_primaryImage = null;
			_cancelPageTitleEditButton = null;
			_savePageTitleEditButton = null;
			_pageTitleEditText = null;
			_pageTitleEditLayout = null;
			_cancelPageTargetEditButton = null;
			_savePageTargetEditButton = null;
			_pageTargetEditText = null;
			_pageTargetEditLayout = null;
			_cancelPageOfflineEditButton = null;
			_savePageOfflineEditButton = null;
			_pageOfflineEditText = null;
			_pageOfflineEditLayout = null;		
			_pageSummaryEditLayout = null;
			_cancelPageSummaryEditButton = null;
			_savePageSummaryEditButton = null;
			_pageSummaryWhatEditText = null;
			_pageSummaryWhyEditText = null;
			// After this, HideKeyBoard and other members that use _view must not run.
			_view = null;
			// Forces a garbage collection after the references above have been dropped.
			GC.Collect ();
		}

		#region Fields

		private View _view;
		private JgImageView _primaryImage;
		private JgSwipeRefreshLayout _pullToRefresh;
		private MvxAppCompatListView _listView;
		private FundraisingAdapter _listAdapter;
		private View _fundraisingTabBar;
		private TextView _updatesTabHeading;
		private FrameLayout _donationsTabHeading;
		private TextView _donationsTabCount;
		private FrameLayout _donateButtonContainer;
		private Button _donateButton;
		private FundraisingViewModel _fundraisingViewModel;
		private BrowserService _browserService;
        private FundraisingPageDetails _fundraisingPage;
		/// <summary>
		/// Set after the first slide-in; the FundraisingPage setter uses it together with the
		/// button's Top to decide whether to animate again.
		/// </summary>
		private bool _isDonateButtonDisplayed;
		private bool _showDonationsImmediately;
		private bool _editingPageTitleMode;
		private FrameLayout _pageTitleEditLayout;
		private ImageButton _cancelPageTitleEditButton;
		private Button _savePageTitleEditButton;
		private EditText _pageTitleEditText;
		private bool _editingPageTargetMode;
		private FrameLayout _pageTargetEditLayout;
		private ImageButton _cancelPageTargetEditButton;
		private Button _savePageTargetEditButton;
		private EditText _pageTargetEditText;
		private bool _editingPageOfflineAmountMode;
		private FrameLayout _pageOfflineEditLayout;
		private ImageButton _cancelPageOfflineEditButton;
		private Button _savePageOfflineEditButton;
		private EditText _pageOfflineEditText;
		private bool _editingPageSummaryMode;
		private FrameLayout _pageSummaryEditLayout;
		private ImageButton _cancelPageSummaryEditButton;
		private Button _savePageSummaryEditButton;
		private EditText _pageSummaryWhatEditText;
		private EditText _pageSummaryWhyEditText;
		/// <summary>
		/// Non-nullable copy of OwnPage, where null has been turned into false.
		/// </summary>
		private bool _ownPage;

#endregion

#region Transparent Toolbar
		/// <summary>
		/// Last state applied to the toolbar background; it starts false, so the first transparent
		/// request animates.
		/// </summary>
		private bool _transparentToolbar;
#endregion
	}
}
