 /*
  * Declares the prompts and feedback the shared code can show the user: confirmations, alerts,
  * text input, menus, activity and wait indicators, toasts, banners and the network indicator.
  * Confirm and Alert come in both a callback form and an awaitable form, so callers can choose
  * either style.
  */
 using System;
 using System.Threading;
 using System.Threading.Tasks;
 
 namespace VELDAZA.Mobile.Core.Services
 {
 	public interface IUserInteraction
 	{
 		// Confirm the specified message, okClicked, title, okButton and cancelButton and show an alert
	    void Confirm(string message, Action okClicked, string title = null, string okButton = "OK", string cancelButton = "Cancel");
 
	    /// <summary>
	    /// Passes the answer to the callback as a bool; the awaitable overload below returns the
	    /// same kind of answer as a Task of bool.
	    /// </summary>
	    void Confirm(string message, Action<bool> answer, string title = null, string okButton = "OK", string cancelButton = "Cancel");
 
	    Task<bool> Confirm(string message, string title = null, string okButton = "OK", string cancelButton = "Cancel");
 
	    void Alert(string message, Action done = null, string title = "", string okButton = "OK");
 
	    Task Alert(string message, string title = "", string okButton = "OK");
 
	    Task<string> Input(string message, string defaultValue = null, string placeholder = null, string title = null, string okButton = "OK", string cancelButton = "Cancel", FieldType fieldType = FieldType.Default);
 
	    void ConfirmThreeButtons(string message, Action<ConfirmThreeButtonsResponse> answer, string title = null, string positive = "Yes", string negative = "No", string neutral = "Maybe");
 
	    /// <summary>
	    /// Takes one CancellationToken and returns another, so the caller gets a second token
	    /// besides the dismiss token it passes in; the delay and userCanDismiss are optional.
	    /// </summary>
	    CancellationToken WaitIndicator(CancellationToken dismiss, string message = null, string title = null, int? displayAfterSeconds = null, bool userCanDismiss = true);
 
	    Task ActivityIndicator(CancellationToken dismiss, string message = null, double? apparitionDelay = null, uint? argbColor = null);
 
	    Task ShowActivityIndicator(string message = null, double? apparitionDelay = null, uint? argbColor = null);
 
	    void HideActivityIndicator();
 
	    void ShowSuccessullActivityCompleted(string message = null, ToastDuration duration = ToastDuration.Normal, CancellationToken? dismiss = null);
 
	    /// <summary>
	    /// Answers with an int; otherButtons is a params array, so extra button titles can be
	    /// listed one after another in the call.
	    /// </summary>
	    Task<int> Menu(CancellationToken dismiss, bool userCanDismiss, string title, string cancelButton, string destroyButton, params string[] otherButtons);
 
	    /// <summary>
	    /// Defaults to Notice style, Normal duration and Bottom position with an offset of 20;
	    /// ShowSuccessConfirmationMessage also defaults to that offset and duration.
	    /// </summary>
	    Task Toast(string text, ToastStyle style = ToastStyle.Notice, ToastDuration duration = ToastDuration.Normal, ToastPosition position = ToastPosition.Bottom, int positionOffset = 20, CancellationToken? dismiss = null, Action dismissAction = null);
 
	    void ShowSuccessConfirmationMessage(string message, int positionOffset = 20, ToastDuration duration = ToastDuration.Normal, CancellationToken? dismiss = null, Action dismissAction = null, bool includeDropShadow = false);
 
	    void ShowBanner(string message);
 
	    void HideBanner();
 
	    void ShowNetworkIndicator();
 
	    void HideNetworkIndicator();
 
	    /// <summary>
	    /// Write-only: callers can set the default colour but cannot read it back. It is a uint,
	    /// like the argbColor parameters above.
	    /// </summary>
	    uint DefaultColor { set; }
	}
 }
