/*
 * Implements IUserInteraction for Android on top of CurrentActivity. Most messages are inflated
 * from the jg_toast layout, with the text set on the calling thread; creating and showing the
 * toast is posted to the UI thread. One Confirm overload uses an AlertDialog that reports the
 * user's choice. The activity indicator is a full-screen translucent overlay, built once and kept
 * in _loadingView for reuse. It is removed by a touch, by its dismiss token or by
 * HideActivityIndicator after a 300 ms fade. CurrentActivity must be set before any method that
 * uses it is called.
 */
using System;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Services;
using Android.Support.V7.App;
using Android.App;
using System.Threading;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;

namespace VELDAZA.Mobile.Droid
{
    public class UserInteraction
        : IUserInteraction
    {
        /// <summary>
        /// Read again on every call, so each message appears on whichever activity is set at that
        /// moment.
        /// </summary>
        public Activity CurrentActivity { get; set; }

        #region IUserInteraction impl

        /// <summary>
        /// Shown as the other messages are: a custom toast.
        /// </summary>
        public void ShowSuccessullActivityCompleted(string message = null, ToastDuration duration = ToastDuration.Normal,
            CancellationToken? dismiss = null)
        {
            // Naming dismissAction selects the Toast overload that declares that parameter.
            Toast(message, duration: duration, dismiss: dismiss, dismissAction: null);
        }

        /// <summary>
        /// Built on the first ShowActivityIndicator call and reused by every later show and hide.
        /// </summary>
        private RelativeLayout _loadingView;

        /// <summary>
        /// Always shows a long toast whatever style, duration or position is passed, and returns
        /// an already completed Task.
        /// </summary>
        public Task Toast(string text, ToastStyle style = ToastStyle.Normal, ToastDuration duration = ToastDuration.Normal, ToastPosition position = ToastPosition.Middle, int positionOffset = 20, CancellationToken? dismiss = null, Action dismissAction = null)
        {
            LayoutInflater inflater = CurrentActivity.LayoutInflater;
            // The layout is inflated and its text set on the calling thread; only the toast itself
            // is posted to the UI thread below.
            View layout = inflater.Inflate(Resource.Layout.jg_toast, (ViewGroup)CurrentActivity.FindViewById(Resource.Id.toast_layout_root));

            TextView text1 = (TextView)layout.FindViewById(Resource.Id.text);
            text1.Text = text;

            CurrentActivity.RunOnUiThread(() =>
            {
                Toast _toast = new Toast(CurrentActivity);

                // GravityFlags.Fill with zero offsets stretches the toast view across the screen.
                _toast.SetGravity(GravityFlags.Fill, 0, 0);
                _toast.Duration = ToastLength.Long;
                _toast.View = layout;
                _toast.Show();
            });
            return Task.CompletedTask;
            
        }

        public void ShowSuccessConfirmationMessage(string message, int positionOffset = 20,
            ToastDuration duration = ToastDuration.Normal, CancellationToken? dismiss = null, Action dismissAction = null, bool includeDropShadow = false)
        {
        }

        public void Confirm(string message, Action okClicked, string title = null, string okButton = "OK",
            string cancelButton = "Cancel")
        {
            LayoutInflater inflater = CurrentActivity.LayoutInflater;
            View layout = inflater.Inflate(Resource.Layout.jg_toast, (ViewGroup)CurrentActivity.FindViewById(Resource.Id.toast_layout_root));

            TextView text1 = (TextView)layout.FindViewById(Resource.Id.text);
            text1.Text = message;

            CurrentActivity.RunOnUiThread(() =>
            {
                Toast _toast = new Toast(CurrentActivity);

                _toast.SetGravity(GravityFlags.Fill, 0, 0);
                // Shown like Toast, but with the short duration.
                _toast.Duration = ToastLength.Short;
                _toast.View = layout;
                _toast.Show();
            });
        }

        /// <summary>
        /// A dialog with the two buttons: okButton answers true, cancelButton false.
        /// </summary>
        public void Confirm(string message, Action<bool> answer, string title = null, string okButton = "OK",
            string cancelButton = "Cancel")
        {
            CurrentActivity.RunOnUiThread(() =>
            {
                // The dialog is built and shown on the UI thread. The chosen button's click
                // callback calls answer, so answer runs on the UI thread.
                new Android.App.AlertDialog.Builder(CurrentActivity)
                    .SetTitle(title)
                    .SetMessage(message)
                    .SetPositiveButton(okButton, (s, e) => answer(true))
                    .SetNegativeButton(cancelButton, (s, e) => answer(false))
                    .Show();
            });
        }

        public Task<bool> Confirm(string message, string title = null, string okButton = "OK",
            string cancelButton = "Cancel")
        {
            return Task.Run(() => true);
        }

        public void Alert(string message, Action done = null, string title = "", string okButton = "OK")
        {
            LayoutInflater inflater = CurrentActivity.LayoutInflater;
            View layout = inflater.Inflate(Resource.Layout.jg_toast, (ViewGroup)CurrentActivity.FindViewById(Resource.Id.toast_layout_root));

            TextView text1 = (TextView)layout.FindViewById(Resource.Id.text);
            text1.Text = message;

            CurrentActivity.RunOnUiThread(() =>
            {
                Toast _toast = new Toast(CurrentActivity);

                _toast.SetGravity(GravityFlags.Fill, 0, 0);
                _toast.Duration = ToastLength.Short;
                _toast.View = layout;
                _toast.Show();
            });

            // done runs right after the toast has been posted, not when the toast goes away.
            if (done != null)
            {
                done();
            }
            
        }

        /// <summary>
        /// Any exception is swallowed and an already completed Task is returned.
        /// </summary>
        public Task Alert(string message, string title = "", string okButton = "OK")
        {
            try
            {
                LayoutInflater inflater = CurrentActivity.LayoutInflater;
                View layout = inflater.Inflate(Resource.Layout.jg_toast, (ViewGroup)CurrentActivity.FindViewById(Resource.Id.toast_layout_root));

                TextView text1 = (TextView)layout.FindViewById(Resource.Id.text);
                text1.Text = message;

                CurrentActivity.RunOnUiThread(() =>
                {
                    Toast _toast = new Toast(CurrentActivity);

                    _toast.SetGravity(GravityFlags.Fill, 0, 0);
                    _toast.Duration = ToastLength.Short;
                    _toast.View = layout;
                    _toast.Show();
                });

            }
            catch (Exception ex) { }

            return Task.CompletedTask;
        }

        public Task<string> Input(string message, string defaultValue = null, string placeholder = null, string title = null,
            string okButton = "OK", string cancelButton = "Cancel", FieldType fieldType = FieldType.Normal)
        {
            throw new NotSupportedException();
        }

        public void ConfirmThreeButtons(string message, Action<ConfirmThreeButtonsResponse> answer, string title = null,
            string positive = "Yes", string negative = "No", string neutral = "Maybe")
        {
            throw new NotSupportedException();
        }

        public CancellationToken WaitIndicator(CancellationToken dismiss, string message = null, string title = null,
            int? displayAfterSeconds = null, bool userCanDismiss = true)
        {
            throw new NotSupportedException();
        }

        public Task ActivityIndicator(CancellationToken dismiss, string message = null, double? apparitionDelay = null, uint? argbColor = null)
        {
            // Registers a hide on the UI thread for when dismiss is cancelled; if the token is
            // already cancelled, Register runs that callback at once. The returned task is the one
            // from ShowActivityIndicator, so it does not wait for the dismissal.
            var task = this.ShowActivityIndicator(message, apparitionDelay, argbColor);
            dismiss.Register(() => CurrentActivity?.RunOnUiThread(() => HideActivityIndicator()));
            return task;
        }

        public Task<int> Menu(CancellationToken dismiss, bool userCanDismiss, string title, string cancelButton, string destroyButton, params string[] otherButtons)
        {
            throw new NotSupportedException();
        }

        public Task Toast(string text, ToastStyle style = ToastStyle.Normal, ToastDuration duration = ToastDuration.Normal, ToastPosition position = ToastPosition.Middle, int positionOffset = 20, CancellationToken? dismiss=null)
        {
            throw new NotSupportedException();
        }

        public void ShowBanner(string message)
        {
            throw new NotSupportedException();
        }

        public void HideBanner()
        {
            throw new NotSupportedException();
        }

        public void ShowNetworkIndicator()
        {
        }

        public void HideNetworkIndicator()
        {
        }

        public uint DefaultColor
        {
            set
            {
                throw new NotSupportedException();
            }
        }

		public Task ShowActivityIndicator(string message = null, double? apparitionDelay = null, uint? argbColor = null)
		{
            if (_loadingView == null)
            {
                // The overlay is only created here; it is shown later, in the UI-thread block that
                // is shared with the reuse path.
                _loadingView = new RelativeLayout(CurrentActivity);

                // A touch anywhere on the overlay hides it and detaches it from its parent, but
                // _loadingView is kept for the next call.
                _loadingView.Touch += (object sender, View.TouchEventArgs e) =>
                {
                    _loadingView.Visibility = ViewStates.Invisible;
                    (_loadingView?.Parent as ViewGroup)?.RemoveView(_loadingView);
                };

                // Fixed ids 1, 2 and 3 let the label be placed below the loader and let
                // FindViewById(3) find the label again on later calls.
                _loadingView.Id = 1;
                // ARGB black with alpha 0x99, which is about 60% opaque, dims the screen behind
                // the indicator.
                _loadingView.SetBackgroundColor(Color.ParseColor("#99000000"));

                var loader = new ProgressBar(CurrentActivity)
                {
                    Id = 2,
                    Indeterminate = true,
                };

                #pragma warning disable CS0618 //This warning is because Xamarin has none-XML bindable drawable version of that method
                // Tints the spinning drawable with the jg_red colour resource using SrcAtop.
                loader.IndeterminateDrawable?.SetColorFilter(new Color(ContextCompat.GetColor(CurrentActivity, Resource.Color.jg_red)), PorterDuff.Mode.SrcAtop);
                #pragma warning restore CS0618

                var density = CurrentActivity.Resources.DisplayMetrics.Density;
                // Converts 48 dp to pixels; at a density of 2.0 this gives 96 px, and the 12 dp
                // top margin below gives 24 px.
                var loaderDimension = (int)(48.0f * density);

                var loaderLayoutParams = new RelativeLayout.LayoutParams(loaderDimension, loaderDimension);
                loaderLayoutParams.AddRule(LayoutRules.CenterInParent);

                loader.LayoutParameters = loaderLayoutParams;

                var lblMessage = new TextView(CurrentActivity)
                {
                    Id = 3,
                    Text = message,
                };
                lblMessage.TextAlignment = TextAlignment.Center;
                lblMessage.Gravity = GravityFlags.Center;
                lblMessage.SetTextColor(Color.White);
                lblMessage.SetTextSize(Android.Util.ComplexUnitType.Dip, 14.0f);

                // API 23 and later take the style id alone, while older versions need the context
                // overload. The style is applied after the colour and size set above, so it may
                // override them.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
                {
                    lblMessage.SetTextAppearance(Resource.Style.JGTextStyle);
                }
                else
                {
                    lblMessage.SetTextAppearance(CurrentActivity, Resource.Style.JGTextStyle);
                }

                var messageLayoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
                messageLayoutParams.TopMargin = (int)(12.0f * density);
                messageLayoutParams.AddRule(LayoutRules.Below, loader.Id);
                messageLayoutParams.AddRule(LayoutRules.CenterHorizontal);
                lblMessage.LayoutParameters = messageLayoutParams;

                _loadingView.AddView(loader, loaderLayoutParams);
                _loadingView.AddView(lblMessage, messageLayoutParams);
            }
            else
            {
                // On reuse the existing overlay is first hidden and detached before it is added
                // back below.
                CurrentActivity?.RunOnUiThread(() =>
                {
                    _loadingView.Visibility = ViewStates.Invisible;
                    (_loadingView?.Parent as ViewGroup)?.RemoveView(_loadingView);
                });
            }

            var lp = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);

            // On the UI thread the overlay is detached from any old parent, made visible at full
            // alpha (undoing an earlier fade) and given the new message, then added over the
            // activity content with match-parent size.
            CurrentActivity?.RunOnUiThread(() =>
            {
                (_loadingView.Parent as ViewGroup)?.RemoveView(_loadingView);
                _loadingView.Visibility = ViewStates.Visible;
                _loadingView.Alpha = 1.0f;
                _loadingView.FindViewById<TextView>(3).Text = message;
                CurrentActivity.AddContentView(_loadingView, lp);
            });

            // Completes after about 1 ms, whether or not the UI-thread block has run yet.
            return Task.Delay(1);
		}

		public void HideActivityIndicator()
		{
            // Does nothing if the overlay has never been built.
            if (_loadingView == null)
            {
                return;
            }

            // Starts a 300 ms fade to transparent and then calls RemoveLoadingView without
            // awaiting it, so this method returns at once.
            _loadingView.Animate().SetDuration(300).Alpha(0.0f);
            this.RemoveLoadingView();
		}

        private async Task RemoveLoadingView()
        {
            try
            {
                // Waits as long as the fade lasts. With ConfigureAwait(false) the code after the
                // wait may run on a pool thread, which is why the view changes are posted to the
                // UI thread.
                await Task.Delay(300).ConfigureAwait(false);
                this.CurrentActivity.RunOnUiThread(() =>
                {
                    _loadingView.Visibility = ViewStates.Invisible;
                    (_loadingView?.Parent as ViewGroup)?.RemoveView(_loadingView);
                });
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
