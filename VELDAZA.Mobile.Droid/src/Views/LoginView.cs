/*
 * Runs a two-step sign-in screen. The user enters an email, the view model checks it, and the
 * bound EmailExists value moves the screen into one of two states: a password step for a found
 * account, or a sign-up step with first name, last name and password fields.
 * RestoreInitialLoginView returns the screen to the email-only step. The bindings set up in
 * OnCreate push view-model values into this view's properties, and their setters restyle the
 * widgets. Keyboard actions, Enter presses and the button all feed the same login-or-check
 * decision. The setters and handlers all use the widget fields, so they only work after OnCreate
 * has looked those widgets up.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Opengl;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;
using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Plugins.Visibility;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding;
using MvvmCross.Platform;
using MvvmCross.Droid.Views;
using MvvmCross.Droid.Shared.Attributes;
using VELDAZA.Mobile.Core.Messages.Api;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// The screen is locked to portrait. AdjustResize shrinks the window when the soft keyboard
    /// opens, so the fields and the button stay visible. OnCreate sets the same mode on the window
    /// again.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class LoginView : BaseView
    {
        int _statusBarHeight;
        /// <summary>
        /// These widget references are filled once in OnCreate and set to null in OnDestroy. Every
        /// handler and bound setter below dereferences them.
        /// </summary>
        FrameLayout _emailView;
        EditText _emailField;
        TextView _emailLabel;
        FrameLayout _emailValidationMessageView;
        TextView _emailValidationMessageLabel;
        LinearLayout _passwordValidationMessageView;
        TextView _passwordValidationMessageLabel;
        TextView _emailChangeLabel;
        EditText _passwordField;
        Button _loginButton;
        FrameLayout _loginButtonView;
        ProgressBar _loginLoading;
        TextView _forgotPassword;
        TextView _resetPassword;

        RelativeLayout _signupView;
        EditText _firstName;
        EditText _lastName;
        EditText _signUpPassword;

        bool _isFistNameValid;
        /// <summary>
        /// Bound from the view model's IsFirstNameValid. The error background appears only when the
        /// value is invalid and the field already holds text. Example: invalid with "" keeps the
        /// normal background, while invalid with "J" shows the error background. This way an
        /// untouched field is not flagged.
        /// </summary>
        public bool IsFirstNameValid
        {
            get
            {
                return _isFistNameValid;
            }
            set
            {
                _isFistNameValid = value;
                if (!_isFistNameValid && _firstName?.Text != null && _firstName.Text.Length > 0)
                {
                    _firstName.Background = ContextCompat.GetDrawable(this, Resource.Drawable.text_input_error);
                }
                else
                {
                    _firstName.Background = ContextCompat.GetDrawable(this, Resource.Drawable.text_input_field);
                }
            }
        }

        bool _isLastNameValid;
        /// <summary>
        /// Same rule as IsFirstNameValid, applied to the last-name field.
        /// </summary>
        public bool IsLastNameValid
        {
            get
            {
                return _isLastNameValid;
            }
            set
            {
                _isLastNameValid = value;
                if (!_isLastNameValid && _lastName?.Text != null && _lastName.Text.Length > 0)
                {
                    _lastName.Background = ContextCompat.GetDrawable(this, Resource.Drawable.text_input_error);
                }
                else
                {
                    _lastName.Background = ContextCompat.GetDrawable(this, Resource.Drawable.text_input_field);
                }
            }
        }

        bool _isRegistrationPasswordValid;
        /// <summary>
        /// Same rule as IsFirstNameValid, applied to the sign-up password field.
        /// </summary>
        public bool IsRegistrationPasswordValid
        {
            get
            {
                return _isRegistrationPasswordValid;
            }
            set
            {
                _isRegistrationPasswordValid = value;
                if (!_isRegistrationPasswordValid && _signUpPassword?.Text != null && _signUpPassword.Text.Length > 0)
                {
                    _signUpPassword.Background = ContextCompat.GetDrawable(this, Resource.Drawable.text_input_error);
                }
                else
                {
                    _signUpPassword.Background = ContextCompat.GetDrawable(this, Resource.Drawable.text_input_field);
                }
            }
        }

        bool _isLoading;

        /// <summary>
        /// The "as" cast returns null when ViewModel is not a LoginViewModel. Most other members
        /// use a direct cast instead, which throws InvalidCastException in that case.
        /// </summary>
        LoginViewModel LoginViewModel
        {
            get { return ViewModel as LoginViewModel; }
        }

        public LoginView() : base()
        {
            // The layout resource id is stored on the base view in the constructor, before
            // OnCreate runs.
            ResourceId = Resource.Layout.activity_login;
        }

        protected override void OnCreate(Bundle bundle)
        {
            // The FindViewById lookups below come after base.OnCreate. Android returns views only
            // once the activity's content view has been set.
            base.OnCreate(bundle);

            Window.SetSoftInputMode(SoftInput.AdjustResize);

            _statusBarHeight = GetStatusBarHeight();
            _emailView = FindViewById<FrameLayout>(Resource.Id.loginEmailView);
            _emailField = FindViewById<EditText>(Resource.Id.loginEmailField);


            // Next routes through EmailField_EditorAction, which starts the email check instead of
            // simply moving focus.
            _emailField.ImeOptions = ImeAction.Next;
            _emailField.EditorAction += EmailField_EditorAction;
            _emailField.FocusChange += EmailField_FocusChange;
            _emailField.KeyPress += EmailField_KeyPress;

            _emailLabel = FindViewById<TextView>(Resource.Id.loginEmailLabel);
            // Both labels start hidden. They are shown only by the found-account and sign-up state
            // methods, and hidden again by RestoreInitialLoginView.
            _emailLabel.Visibility = ViewStates.Invisible;

            _emailChangeLabel = FindViewById<TextView>(Resource.Id.loginEmailChangeLabel);
            _emailChangeLabel.Visibility = ViewStates.Invisible;


            _emailValidationMessageView = FindViewById<FrameLayout>(Resource.Id.loginEmailValidationMessageView);
            _emailValidationMessageLabel = FindViewById<TextView>(Resource.Id.loginValidationMessageLabel);
            // The message text is set once here. HandleEmailVerificationTap only toggles the
            // message's visibility.
            _emailValidationMessageLabel.Text = Strings.InvalidEmailAddress;
            _emailValidationMessageView.Visibility = ViewStates.Invisible;

            _passwordValidationMessageView = FindViewById<LinearLayout>(Resource.Id.loginPasswordValidationMessageView);
            _passwordValidationMessageLabel = FindViewById<TextView>(Resource.Id.loginPasswordValidationMessageLabel);
            _passwordValidationMessageView.Visibility = ViewStates.Invisible;

            _passwordField = FindViewById<EditText>(Resource.Id.loginPasswordField);
            // The password field stays hidden until the email is found to belong to an account.
            _passwordField.Visibility = ViewStates.Invisible;
            // Go is caught by PasswordField_EditorAction, which runs LoginCommand.
            _passwordField.ImeOptions = ImeAction.Go;
            _passwordField.EditorAction += PasswordField_EditorAction;
            _passwordField.KeyPress += PasswordField_KeyPress;

            _forgotPassword = FindViewById<TextView>(Resource.Id.loginForgotPasswordLabel);
            _forgotPassword.Click += HandleResetPassword;

            _resetPassword = FindViewById<TextView>(Resource.Id.loginPasswordReset);
            // Both the forgot-password and reset labels share one handler, so either tap sends the
            // same request.
            _resetPassword.Click += HandleResetPassword;

            _loginButtonView = FindViewById<FrameLayout>(Resource.Id.loginButtonView);
            _loginButton = FindViewById<Button>(Resource.Id.loginButton);
            _loginButton.Text = Strings.ContinueButtonTitle;
            _loginButton.Click += LoginButton_Click;

            _loginLoading = FindViewById<ProgressBar>(Resource.Id.loginLoading);
            _loginLoading.Visibility = ViewStates.Invisible;

            _signupView = FindViewById<RelativeLayout>(Resource.Id.loginSignupView);
            _signupView.Visibility = ViewStates.Invisible;

            _signUpPassword = FindViewById<EditText>(Resource.Id.loginSignupPasswordField);
            // A keyboard submit on the sign-up password goes through LoginButton_Click. That way
            // it gets the same field validation as tapping the button.
            _signUpPassword.EditorAction += SignupPassword_EditorAction;

            _firstName = FindViewById<EditText>(Resource.Id.loginFirstNameField);
            _lastName = FindViewById<EditText>(Resource.Id.loginLastNameField);

            // Each binding targets a view property whose setter restyles widgets. A change in the
            // view model therefore redraws the matching part of the screen.
            var set = this.CreateBindingSet<LoginView, LoginViewModel>();

            // EmailExists drives the screen state. True shows the password step, false shows the
            // sign-up step, and null leaves the screen as it is.
            set.Bind(this).For(v => v.EmailExists).To(vm => vm.EmailExists);

            set.Bind(this).For(v => v.EmailValid).To(vm => vm.IsEmailValid);

            set.Bind(this).For(v => v.PasswordInvalid).To(vm => vm.PasswordInvalid);

            // The Not converter inverts CheckingEmail, so the email field is disabled while a
            // check is running.
            set.Bind(_emailField).For(t => t.Enabled).To(vm => vm.CheckingEmail).WithConversion("Not", null);

            set.Bind(this).For(v => v.IsLoading).To(vm => vm.NetworkActivity);

            set.Bind(this).For(v => v.IsFirstNameValid).To(vm => vm.IsFirstNameValid);

            set.Bind(this).For(v => v.IsLastNameValid).To(vm => vm.IsLastNameValid);

            set.Bind(this).For(v => v.IsRegistrationPasswordValid).To(vm => vm.IsRegistrationPasswordValid);

            set.Apply();

            // RestoreInitialLoginView is handed to the view model as its RegistrationFailed
            // callback. This gives the view model a way to put the screen back to the email step.
            LoginViewModel.RegistrationFailed = RestoreInitialLoginView;
        }

        void HandleResetPassword(object sender, EventArgs e)
        {
            // The activity-indicator message is published before the command runs. The
            // null-conditional makes the tap do nothing further when ForgotPasswordCommand is
            // null.
            Messenger.Publish<ShowActivityIndicator>(new ShowActivityIndicator(this) { Message = "Sending instructions..." });
            ((LoginViewModel)ViewModel).ForgotPasswordCommand?.Execute(null);
        }

        protected override void OnDestroy()
        {
            // The activity's references to its widgets are dropped before the base teardown runs.
            _emailView = null;
            _emailField = null;
            _emailLabel = null;
            _emailValidationMessageView = null;
            _emailValidationMessageLabel = null;
            _passwordValidationMessageView = null;
            _passwordValidationMessageLabel = null;
            _emailChangeLabel = null;
            _passwordField = null;
            _loginButton = null;
            _loginButtonView = null;
            _loginLoading = null;
            _forgotPassword = null;
            _resetPassword = null;
            _signupView = null;
            _firstName = null;
            _lastName = null;
            _signUpPassword = null;
            base.OnDestroy();
            GC.Collect();
        }

        /// <summary>
        /// Non-Enter keys are left unhandled so typing works normally. Enter is consumed on both
        /// down and up, but only the down event acts, so one press triggers one action. With a
        /// valid email and a non-blank password it logs in directly; otherwise it re-runs the email
        /// check.
        /// </summary>
        void EmailField_KeyPress(object sender, View.KeyEventArgs e)
        {
            if (e.KeyCode != Keycode.Enter)
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
            if (e.Event.Action != KeyEventActions.Down)
                return;
            if (EmailValid && !string.IsNullOrWhiteSpace(_passwordField.Text))
            {
                ((LoginViewModel)ViewModel).LoginCommand.Execute(null);
            }
            else
            {
                HandleEmailVerificationTap();
            }
        }

        /// <summary>
        /// Only the Enter-down event runs LoginCommand. Enter-up is still consumed so it does not
        /// reach the field, and every other key passes through.
        /// </summary>
        void PasswordField_KeyPress(object sender, View.KeyEventArgs e)
        {
            if (e.KeyCode == Keycode.Enter)
            {
                if (e.Event.Action == KeyEventActions.Down)
                    ((LoginViewModel)ViewModel).LoginCommand.Execute(null);
                e.Handled = true;
                return;
            }

            e.Handled = false;
        }

        /// <summary>
        /// Only Go logs in. e.Handled is not set here, so it keeps whatever value the event arrived
        /// with.
        /// </summary>
        void PasswordField_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Go)
            {
                ((LoginViewModel)ViewModel).LoginCommand.Execute(null);
            }
        }

        /// <summary>
        /// The condition on EmailExists is true for null or false, meaning anything but a confirmed
        /// account. Sign-up validation runs only when that holds, the email is valid, and the
        /// sign-up panel is visible. Every other case falls through to the login-or-check branch.
        /// Example: EmailExists true with password "x" logs in. EmailExists null with the panel
        /// hidden and a blank password re-runs the email check.
        /// </summary>
        void LoginButton_Click(object sender, EventArgs e)
        {
            if (EmailValid && (!EmailExists.HasValue || (EmailExists.HasValue && !EmailExists.Value)))
            {
                if (_signupView.Visibility == ViewStates.Visible)
                {
                    // Unlike the bound setters, a button press paints the error background even on
                    // empty fields. This is how a blank sign-up form gets flagged when submitted.
                    if (!IsFirstNameValid)
                    {
                        _firstName.Background = ContextCompat.GetDrawable(this, Resource.Drawable.text_input_error);
                    }
                    else
                    {
                        _firstName.Background = ContextCompat.GetDrawable(this, Resource.Drawable.text_input_field);
                    }

                    if (!IsLastNameValid)
                    {
                        _lastName.Background = ContextCompat.GetDrawable(this, Resource.Drawable.text_input_error);
                    }
                    else
                    {
                        _lastName.Background = ContextCompat.GetDrawable(this, Resource.Drawable.text_input_field);
                    }

                    if (!IsRegistrationPasswordValid)
                    {
                        _signUpPassword.Background = ContextCompat.GetDrawable(this, Resource.Drawable.text_input_error);
                    }
                    else
                    {
                        _signUpPassword.Background = ContextCompat.GetDrawable(this, Resource.Drawable.text_input_field);
                    }

                    // Any invalid field stops here, leaving only the painted errors and running no
                    // command.
                    if (!IsFirstNameValid || !IsLastNameValid || !IsRegistrationPasswordValid)
                    {
                        return;
                    }
                    // The view model's own flags are checked once more before registering, because
                    // the view's flags are copies delivered through the bindings.
                    var vm = ((LoginViewModel)ViewModel);
                    if (vm.IsFirstNameValid && vm.IsLastNameValid && vm.IsRegistrationPasswordValid)
                        vm.RegisterAccount.Execute(null);
                    return;
                }
            }

            if (EmailValid && !string.IsNullOrWhiteSpace(_passwordField.Text))
            {
                ((LoginViewModel)ViewModel).LoginCommand.Execute(null);
            }
            else
            {
                HandleEmailVerificationTap();
            }
        }

        void EmailView_AnimationEnd(object sender, Animation.AnimationEndEventArgs e)
        {

        }

        void EmailField_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // When the email field gains focus after a check has placed the screen in a found or
            // sign-up state, the screen resets to the email step. The sign-up panel's visibility
            // also counts here, because RestoreInitialLoginView can clear _emailExists while a
            // state is still on screen.
            if (e.HasFocus && (EmailExists.GetValueOrDefault() || _signupView.Visibility == ViewStates.Visible))
            {
                RestoreInitialLoginView();
                return;
            }

            // When focus is gained with no confirmed account, GetValueOrDefault reads null as
            // false and the email check re-runs.
            if (e.HasFocus && !EmailExists.GetValueOrDefault())
            {
                HandleEmailVerificationTap();
            }
        }

        /// <summary>
        /// Bound to the view model's NetworkActivity. Each change swaps between the spinner and a
        /// state-dependent button title.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                if (_isLoading)
                {
                    StartAnimatingActivityIndicator();
                }
                else
                {
                    StopAnimatingActivityIndicator();
                }
            }
        }

        bool? _emailExists;
        /// <summary>
        /// Only a non-null value changes the screen. Setting null just stores the value.
        /// RestoreInitialLoginView writes the backing field directly and does not go through this
        /// setter.
        /// </summary>
        public bool? EmailExists
        {
            get
            {
                return _emailExists;
            }
            set
            {
                _emailExists = value;
                if (value != null)
                {
                    if (_emailExists.Value)
                    {
                        LoginViewForAccountFoundState();
                    }
                    else
                    {
                        LoginViewForRegisterAccountState();
                    }
                }
            }
        }

        void EmailField_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Unhandled by default, so actions other than Next and Done keep their normal keyboard
            // behaviour.
            e.Handled = false;
            if (e.ActionId == ImeAction.Next || e.ActionId == ImeAction.Done)
            {
                HandleEmailVerificationTap();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Next or Done submits the sign-up form as a button tap would, including its validation.
        /// </summary>
        void SignupPassword_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            e.Handled = false;
            if (e.ActionId == ImeAction.Next || e.ActionId == ImeAction.Done)
            {
                LoginButton_Click(this, EventArgs.Empty);
                e.Handled = true;
            }
        }

        void LoginViewForAccountFoundState()
        {
            // The move to the top animates over 400 ms. The password and forgot-password fades
            // below start after 300 ms and last 300 ms, so they appear while the email view is
            // still moving.
            MoveEmailFieldToTop();
            // The password step is shown only when the view model's IsBraneNoAccount flag is set.
            // Otherwise the else branch offers Facebook login through a dialog.
            if (LoginViewModel.IsBraneNoAccount)
            {
                _loginButton.Text = "Log in";
                _passwordField.Alpha = 0f;
                _passwordField.Visibility = ViewStates.Visible;
                _passwordField.Animate().SetStartDelay(300).SetDuration(300).Alpha(1f);

                _forgotPassword.Visibility = ViewStates.Visible;
                _forgotPassword.Alpha = 0f;
                _forgotPassword.Animate().SetStartDelay(300).SetDuration(300).Alpha(1f);

                _emailLabel.Visibility = ViewStates.Visible;
                _emailLabel.Text = "Login with:";
                _emailChangeLabel.Visibility = ViewStates.Visible;

                // InputType Null together with Enabled false stops the email from being edited. A
                // tap on the field then returns to the email step through EmailView_Click.
                _emailField.Enabled = false;
                _emailField.InputType = InputTypes.Null;
                // Removing the handler before adding it keeps exactly one subscription, however
                // many times this state is entered.
                _emailField.Click -= EmailView_Click;
                _emailField.Click += EmailView_Click;

                _passwordField.RequestFocus();
                ((InputMethodManager)GetSystemService("input_method")).ShowSoftInput(_passwordField, ShowFlags.Implicit);
            }
            else
            {
                // The three list items map by index. Item 0 finishes the activity. Item 1 runs
                // ProceedToFacebookLogin, when present, and resets the screen. Item 2 dismisses
                // the dialog and resets the screen. Any other index is ignored.
                new AlertDialog.Builder(this)
                    .SetTitle("We do not have a password stored for your email address.")
                    .SetItems(new string[] {
                        "Please try logging in with your Facebook account linked to " + _emailField.Text,
                        "Login with Facebook",
                        "Cancel"
                    }, (sender, args) => {
                        switch (args.Which)
                        {
                            default:
                                break;
                            case 0:
                                Finish();
                                break;
                            case 1:
                                LoginViewModel?.ProceedToFacebookLogin?.Execute(null);
                                RestoreInitialLoginView();
                                break;
                            case 2:
                                ((Dialog)sender).Dismiss();
                                RestoreInitialLoginView();
                                break;
                        }
                    })
                    .Show();
            }
        }

        void EmailView_Click(object sender, EventArgs e)
        {
            RestoreInitialLoginView();
        }

        /// <summary>
        /// Slides the email view up to the status-bar height over 400 ms. LoginAnimation is given
        /// end margins of zero for the same duration. #80ffffff is parsed by Android as alpha 0x80
        /// white, so both the view and the field become half-transparent white.
        /// </summary>
        void MoveEmailFieldToTop()
        {
            _emailField.Gravity = GravityFlags.Bottom;
            _emailView.Animate().SetDuration(400).Y(GetStatusBarHeight());
            var animation = new LoginAnimation(_emailView) { RightMarginEnd = 0, LeftMarginEnd = 0 };
            animation.Duration = 400;
            _emailView.StartAnimation(animation);
            _emailView.SetBackgroundColor(Color.ParseColor("#80ffffff"));
            _emailField.SetBackgroundColor(Color.ParseColor("#80ffffff"));
        }

        /// <summary>
        /// Undoes both check states and returns to email entry. The email view slides back to 100
        /// dp from the top with 12 dp side margins. The password is cleared, the email field
        /// becomes editable again, and the click-to-reset handler is removed.
        /// </summary>
        void RestoreInitialLoginView()
        {
            _emailField.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
            _passwordValidationMessageView.Visibility = ViewStates.Invisible;
            _forgotPassword.Visibility = ViewStates.Invisible;
            _emailLabel.Visibility = ViewStates.Invisible;
            _emailChangeLabel.Visibility = ViewStates.Invisible;
            _signupView.Visibility = ViewStates.Invisible;
            // With _emailExists set to null, StopAnimatingActivityIndicator titles the button
            // "Sign up" whenever the email is valid, and the focus handler treats the email as
            // unchecked.
            _emailExists = null;

            _emailView.SetBackgroundColor(Color.White);
            _emailField.Background = ContextCompat.GetDrawable(this, Resource.Drawable.text_input_field);

            // Density converts dp to pixels. Example: at density 2.0 the view moves to Y = 200 px,
            // and the side margins become (int)(12 * 2.0) = 24 px.
            DisplayMetrics displayMetrics = new DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(displayMetrics);

            _emailView.Animate().SetDuration(400).Y(100 * displayMetrics.Density);
            var animation = new LoginAnimation(_emailView) { RightMarginEnd = (int)(12 * displayMetrics.Density), LeftMarginEnd = (int)(12 * displayMetrics.Density) };
            animation.Duration = 400;
            _emailView.StartAnimation(animation);

            _passwordField.Visibility = ViewStates.Invisible;
            // The password is cleared so a later login cannot reuse text typed for another email.
            _passwordField.Text = "";

            _emailField.Enabled = true;
            _emailField.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
            _emailField.RequestFocus();
            ((InputMethodManager)GetSystemService("input_method")).ShowSoftInput(_emailField, ShowFlags.Implicit);

            _emailField.Click -= EmailView_Click;

            _loginButton.Text = Strings.ContinueButtonTitle;
        }

        /// <summary>
        /// Mirrors the found-account state but for sign-up. The panel fades in after a 300 ms
        /// delay, first name takes focus with the keyboard shown, and the email field is locked
        /// with the click-to-reset handler subscribed once.
        /// </summary>
        void LoginViewForRegisterAccountState()
        {
            MoveEmailFieldToTop();
            _loginButton.Text = "Sign up";
            _signupView.Alpha = 0f;
            _signupView.Visibility = ViewStates.Visible;
            _signupView.Animate().SetStartDelay(300).SetDuration(300).Alpha(1f);
            _firstName.RequestFocus();
            ((InputMethodManager)GetSystemService("input_method")).ShowSoftInput(_firstName, ShowFlags.Implicit);

            _emailLabel.Visibility = ViewStates.Visible;
            _emailLabel.Text = "Create an account with:";
            _emailChangeLabel.Visibility = ViewStates.Visible;

            _emailField.Enabled = false;
            _emailField.InputType = InputTypes.Null;
            _emailField.Click -= EmailView_Click;
            _emailField.Click += EmailView_Click;
        }

        bool? _passwordInvalid;

        /// <summary>
        /// True shows the password error and hides forgot-password. False or null hides the error,
        /// and forgot-password returns only if the email was found to have an account. In the other
        /// states its visibility is left as it is.
        /// </summary>
        public bool? PasswordInvalid
        {
            get { return _passwordInvalid; }
            set
            {
                _passwordInvalid = value;
                if (_passwordInvalid != null && _passwordInvalid.Value)
                {
                    _passwordValidationMessageView.Visibility = ViewStates.Visible;
                    _forgotPassword.Visibility = ViewStates.Invisible;
                }
                else
                {
                    _passwordValidationMessageView.Visibility = ViewStates.Invisible;
                    if (_emailExists != null && _emailExists.Value)
                    {
                        _forgotPassword.Visibility = ViewStates.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Bound from the view model's IsEmailValid. A plain auto-property, so a change does not
        /// redraw anything by itself; the handlers read it when they decide what to do.
        /// </summary>
        public bool EmailValid { get; set; }

        /// <summary>
        /// Copies the typed text into the view model before running CheckEmailCommand. EmailValid
        /// is read right after the command call, so the message reflects whatever value the binding
        /// holds at that point. A blank field never shows the invalid-email message.
        /// </summary>
        void HandleEmailVerificationTap()
        {
            ((LoginViewModel)ViewModel).Email = _emailField.Text;
            ((LoginViewModel)ViewModel).CheckEmailCommand.Execute(null);
            if (EmailValid)
            {
                _emailValidationMessageView.Visibility = ViewStates.Invisible;
                return;
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(_emailField.Text))
                {
                    _emailValidationMessageView.Visibility = ViewStates.Visible;
                }
            }
        }

        /// <summary>
        /// The button text is blanked so only the spinner shows on the button while loading.
        /// </summary>
        public void StartAnimatingActivityIndicator()
        {
            _loginLoading.Visibility = ViewStates.Visible;
            _loginButton.Text = "";
        }

        /// <summary>
        /// The title is chosen from the current state. A valid email with EmailExists true gives
        /// "Log in". An invalid email gives "Continue". A valid email with EmailExists null or
        /// false gives "Sign up".
        /// </summary>
        public void StopAnimatingActivityIndicator()
        {
            _loginLoading.Visibility = ViewStates.Invisible;
            if (EmailValid && EmailExists != null && EmailExists.Value)
            {
                _loginButton.Text = "Log in";
                return;
            }

            if (!EmailValid)
            {
                _loginButton.Text = "Continue";
                return;
            }
            else if (!EmailExists.HasValue || !EmailExists.Value)
            {
                _loginButton.Text = "Sign up";
            }
        }
    }
}
