/*
 * Shows the confirmation screen after a password reset request. OnCreate hides any loading
 * indicator, pads the layout below the status bar and finds the notice label before setting Email,
 * whose setter writes the view model's address into that label. It then tints the close and help
 * icons teal.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V4.Text;
using Android.Support.V4.Content;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.Messages.Api;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Droid.Controls;
using VELDAZA.Mobile.Droid.Services;
using VELDAZA.Mobile.Droid.Views;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Droid.Support.V4;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// Activity locked to portrait; the window resizes when the soft keyboard opens.
    /// </summary>
    [Android.App.ActivityAttribute (Label ="BraneNo", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]   
    public class ForgotPasswordView : BaseView
    {
        TextView _forgotPasswordLabel;

        string _email;
        private string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                // Setting the email rewrites the notice text, so this must not be set before
                // OnCreate has found the label.
                _forgotPasswordLabel.Text = string.Format("An email with the instructions has been sent to {0}.", _email);
            }
        }

        /// <summary>
        /// Sets the layout resource at construction, before any lifecycle call runs.
        /// </summary>
        public ForgotPasswordView()
        {
            ResourceId = Resource.Layout.forgot_password_page;
        }

        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);

            // Hides any loading indicator left showing from the previous screen.
            Messenger.Publish(new HideActivityIndicator(this));

            // The top padding equals the status bar height, so the content starts below the status
            // bar.
            this.FindViewById(Resource.Id.layout_forgot_password).SetPadding(0, GetStatusBarHeight(), 0, 0);  

            _forgotPasswordLabel = base.FindViewById<TextView>(Resource.Id.forgot_password_label);
            // A view model of another type gives a null email; string.Format renders null as
            // empty, so the notice then ends "sent to ."
            Email = (ViewModel as ForgotPasswordViewModel)?.Email;

            var btnClose = base.FindViewById<ImageButton>(Resource.Id.close_forgot_password_page);
            // SrcAtop draws the teal colour only over the icon's opaque pixels, so the icon keeps
            // its shape but changes colour.
            btnClose.SetColorFilter(new Color(Android.Support.V4.Content.ContextCompat.GetColor(this, Resource.Color.jg_teal)), PorterDuff.Mode.SrcAtop);

            var btnHelp = base.FindViewById<ImageButton>(Resource.Id.help_forgot_password_page);
            btnHelp.SetColorFilter(new Color(Android.Support.V4.Content.ContextCompat.GetColor(this, Resource.Color.jg_teal)), PorterDuff.Mode.SrcAtop);
        }

        protected override void OnDestroy ()
        {
            base.OnDestroy ();
            // Requests a full garbage collection after base teardown has finished.
            GC.Collect();
        }
    }
}
