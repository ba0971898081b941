/*
 * Builds one switch per notification category at run time inside a container from the layout. The
 * view model is told the platform first. The categories are drawn at once if already loaded, and
 * again each time the view model reports a refresh, posted to the UI thread. Each switch reads its
 * state from the view model and writes it back when tapped.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels.Settings;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// The push-notification categories, one switch each; a tapped switch saves the choice.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NotificationsView : BaseView
    {
        LinearLayout _categories;

        public NotificationsView()
        {
            ResourceId = Resource.Layout.notifications_page;
        }

        NotificationsViewModel NotificationsViewModel
        {
            get { return ViewModel as NotificationsViewModel; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            _categories = FindViewById<LinearLayout>(Resource.Id.notifications_categories);
            NotificationsViewModel.MobilePlatform = MobilePlatform.Android;
            NotificationsViewModel.DataRefreshed += DataRefreshed;
            // Init may have loaded the categories before this view subscribed.
            if (NotificationsViewModel.NotificationCategories != null)
                ShowCategories();
        }

        void DataRefreshed(object sender, EventArgs e)
        {
            RunOnUiThread(ShowCategories);
        }

        void ShowCategories()
        {
            // Clearing first means a refresh replaces the switches instead of adding a second set.
            _categories.RemoveAllViews();
            foreach (var category in NotificationsViewModel.NotificationCategories)
            {
                // The handler captures this category's id and this switch, so a tap saves only its
                // own category, with the switch's new checked state.
                var id = category.Id;
                var categorySwitch = new Switch(this) { Text = category.Name, Checked = NotificationsViewModel.GetNotificationCategorySubscription(id) };
                categorySwitch.Click += (sender, e) => NotificationsViewModel.SetNotificationCategorySubscription(id, categorySwitch.Checked);
                _categories.AddView(categorySwitch);
            }
        }

        protected override void OnDestroy()
        {
            NotificationsViewModel.DataRefreshed -= DataRefreshed;
            base.OnDestroy();
        }
    }
}
