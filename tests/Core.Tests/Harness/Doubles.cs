// Plain test doubles for the platform services the core resolves (the Droid app's own classes on
// a phone). They record what the app asks of the user and the device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform.Core;
using SQLite.Net.Async;
using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace Core.Tests.Harness
{
    /// <summary>
    /// Keeps secure-storage values in a dictionary that lasts as long as one harness. Get casts the
    /// stored object to T, so a missing key yields default(T), and reading a key as a type other
    /// than the one stored throws InvalidCastException.
    /// </summary>
    public class InMemorySecureStorage : ISecureStorageService
    {
        public Dictionary<string, object> Items { get; } = new Dictionary<string, object>();
        public T Get<T>(string key) => Items.TryGetValue(key, out var value) ? (T)value : default(T);
        /// <summary>
        /// Because the indexer is used, adding an existing key replaces its value instead of
        /// throwing.
        /// </summary>
        public void Add<T>(string key, T data) => Items[key] = data;
        public void Remove(string key) => Items.Remove(key);
    }

    /// <summary>Records alerts, confirms and toasts; confirms answer ConfirmAnswer, inputs InputAnswer.</summary>
    public class TestUserInteraction : IUserInteraction
    {
        /// <summary>
        /// Each list keeps messages in call order, so a test can assert what the user would have
        /// seen and in which order.
        /// </summary>
        public List<string> Alerts { get; } = new List<string>();
        public List<string> Confirms { get; } = new List<string>();
        public List<string> Toasts { get; } = new List<string>();
        /// <summary>
        /// Defaults to true, so confirmations go ahead unless a test sets false. Every Confirm
        /// overload and ConfirmThreeButtons reads it at call time, so a change takes effect for the
        /// next prompt.
        /// </summary>
        public bool ConfirmAnswer { get; set; } = true;
        /// <summary>
        /// Input returns this value whatever the prompt, and null until a test sets it.
        /// </summary>
        public string InputAnswer { get; set; }
        /// <summary>
        /// Menu returns this index for any menu; by default it is 0.
        /// </summary>
        public int MenuAnswer { get; set; }

        public void Confirm(string message, Action okClicked, string title = null, string okButton = "OK", string cancelButton = "Cancel")
        {
            Confirms.Add(message);
            // The callback runs synchronously inside Confirm, so its effects are already done when
            // the app's code after the call runs. On a false answer okClicked is skipped and
            // nothing else is called.
            if (ConfirmAnswer) okClicked?.Invoke();
        }

        public void Confirm(string message, Action<bool> answer, string title = null, string okButton = "OK", string cancelButton = "Cancel")
        {
            Confirms.Add(message);
            // Unlike the overload above, this one calls back in both cases, passing the answer
            // itself.
            answer?.Invoke(ConfirmAnswer);
        }

        public Task<bool> Confirm(string message, string title = null, string okButton = "OK", string cancelButton = "Cancel")
        {
            Confirms.Add(message);
            return Task.FromResult(ConfirmAnswer);
        }

        public void Alert(string message, Action done = null, string title = "", string okButton = "OK")
        {
            Alerts.Add(message);
            done?.Invoke();
        }

        public Task Alert(string message, string title = "", string okButton = "OK")
        {
            Alerts.Add(message);
            return Task.CompletedTask;
        }

        public Task<string> Input(string message, string defaultValue = null, string placeholder = null, string title = null, string okButton = "OK", string cancelButton = "Cancel", FieldType fieldType = FieldType.Default)
            => Task.FromResult(InputAnswer);

        public void ConfirmThreeButtons(string message, Action<ConfirmThreeButtonsResponse> answer, string title = null, string positive = "Yes", string negative = "No", string neutral = "Maybe")
        {
            Confirms.Add(message);
            // True maps to Positive and false to Negative, so the neutral choice is never given.
            answer?.Invoke(ConfirmAnswer ? ConfirmThreeButtonsResponse.Positive : ConfirmThreeButtonsResponse.Negative);
        }

        /// <summary>
        /// Hands the caller's own token back unchanged and shows nothing, so the "indicator" ends
        /// exactly when the caller cancels it.
        /// </summary>
        public CancellationToken WaitIndicator(CancellationToken dismiss, string message = null, string title = null, int? displayAfterSeconds = null, bool userCanDismiss = true) => dismiss;
        public Task ActivityIndicator(CancellationToken dismiss, string message = null, double? apparitionDelay = null, uint? argbColor = null) => Task.CompletedTask;
        public Task ShowActivityIndicator(string message = null, double? apparitionDelay = null, uint? argbColor = null) => Task.CompletedTask;
        public void HideActivityIndicator() { }
        /// <summary>
        /// Success messages, confirmations, banners and toasts all land in Toasts, so a test sees
        /// them in one list and cannot tell their kind apart.
        /// </summary>
        public void ShowSuccessullActivityCompleted(string message = null, ToastDuration duration = ToastDuration.Normal, CancellationToken? dismiss = null) => Toasts.Add(message);
        public Task<int> Menu(CancellationToken dismiss, bool userCanDismiss, string title, string cancelButton, string destroyButton, params string[] otherButtons) => Task.FromResult(MenuAnswer);

        public Task Toast(string text, ToastStyle style = ToastStyle.Notice, ToastDuration duration = ToastDuration.Normal, ToastPosition position = ToastPosition.Bottom, int positionOffset = 20, CancellationToken? dismiss = null, Action dismissAction = null)
        {
            Toasts.Add(text);
            return Task.CompletedTask;
        }

        public void ShowSuccessConfirmationMessage(string message, int positionOffset = 20, ToastDuration duration = ToastDuration.Normal, CancellationToken? dismiss = null, Action dismissAction = null, bool includeDropShadow = false) => Toasts.Add(message);
        public void ShowBanner(string message) => Toasts.Add(message);
        public void HideBanner() { }
        public void ShowNetworkIndicator() { }
        public void HideNetworkIndicator() { }
        /// <summary>
        /// Setting the colour has no effect.
        /// </summary>
        public uint DefaultColor { set { } }
    }

    /// <summary>Reports no signed-in Facebook user until a test calls SignIn.</summary>
    public class TestFacebookService : IFacebookService
    {
        /// <summary>
        /// A null profile means no signed-in Facebook user. SignIn sets it and Logout clears it,
        /// and both the login check and GetUserProfile read it.
        /// </summary>
        private FacebookProfile _profile;
        private string _accessToken;

        public void SignIn(string email, string facebookUserId, string accessToken = "facebook-token")
        {
            _profile = new FacebookProfile { Email = email, UserId = facebookUserId };
            _accessToken = accessToken;
        }

        public Task OpenFacebookLoginAsync(Action completionHandler = null)
        {
            // The login flow completes at once without touching the profile, so a test must call
            // SignIn beforehand for the app to find a logged-in user.
            completionHandler?.Invoke();
            return Task.CompletedTask;
        }

        public void OpenFacebookLogin(Action completionHandler = null) => completionHandler?.Invoke();
        /// <summary>
        /// With no profile this reports a failed, cancelled login; with one, success carrying the
        /// token passed to SignIn, which defaults to "facebook-token".
        /// </summary>
        public FacebookLoginResult CheckFacebookLoginResult() => _profile == null ? new FacebookLoginResult(false, "cancelled", "No Facebook user", "cancelled") : new FacebookLoginResult(true, _accessToken);
        /// <summary>
        /// When signed out the handler receives null rather than being skipped.
        /// </summary>
        public void GetUserProfile(Action<FacebookProfile> completionHandler) => completionHandler?.Invoke(_profile);
        public void Logout() => _profile = null;
        public void LogEvent(string eventName) { }
        /// <summary>
        /// Invites always report Cancelled, so the app never sees an invite sent.
        /// </summary>
        public void SendAppInvite(Action<FacebookAppInviteResult> completion) => completion?.Invoke(new FacebookAppInviteResult(FacebookAppInviteResult.FacebookAppInviteResultType.Cancelled, null));
    }

    /// <summary>Records each view-model request and close; runs main-thread actions at once.</summary>
    public class TestViewDispatcher : MvxMainThreadDispatcher, IMvxViewDispatcher
    {
        /// <summary>
        /// Fundraising.Follow counts and indexes this list, relying on requests being appended in
        /// the order the app showed them.
        /// </summary>
        public List<MvxViewModelRequest> Shown { get; } = new List<MvxViewModelRequest>();
        public List<MvxPresentationHint> Closed { get; } = new List<MvxPresentationHint>();

        /// <summary>
        /// Returns true to report the request as handled, but creates no view; the test loads the
        /// view model itself from the recorded request.
        /// </summary>
        public bool ShowViewModel(MvxViewModelRequest request)
        {
            Shown.Add(request);
            return true;
        }

        /// <summary>
        /// Every presentation change, not only a close, is recorded in Closed.
        /// </summary>
        public bool ChangePresentation(MvxPresentationHint hint)
        {
            Closed.Add(hint);
            return true;
        }
    }

    /// <summary>The device: a SQLite file and a cache folder under a temp folder, opened URLs recorded, no push or analytics.</summary>
    public class TestPlatform : ISQLite, IWebAuthenticationService, IBrowserService, IFileSystemService, INotificationsRegistrationService, IPlatformWrapper,
        IMixPanelService, IRateAppService, ILocaleService, ILocalSearchIndexerService, IAppPlatformConfigurationSettings, IDisposable
    {
        /// <summary>
        /// Each instance creates its own temp folder, so the database and the cache start empty for
        /// every harness; Dispose removes the folder.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("core-tests").FullName;
        private SQLiteAsyncConnection _connection;
        public List<string> OpenedUrls { get; } = new List<string>();

        /// <summary>
        /// The connection is made on first use and reused afterwards, always against app.db in this
        /// instance's folder.
        /// </summary>
        public SQLiteAsyncConnection GetAsyncConnection() => _connection ??= new SQLiteAsyncConnection(Path.Combine(_folder, "app.db"));

        public event EventHandler AuthenticationStarted;
        public event EventHandler AuthenticationCompleted;
        public void Authenticate() { }
        public void LogOut() { }

        public void LoadUrl(string url) => OpenedUrls.Add(url);
        /// <summary>
        /// UriBuilder.Query is read back with its leading question mark, which Add trims before
        /// joining. Worked: an empty query and id 25 give "utm_id=25"; a second call with id 124
        /// gives "utm_id=25&amp;utm_id=124". Repeated calls therefore add duplicate utm_id
        /// parameters instead of replacing them.
        /// </summary>
        public void AddGATrackingInfoToQueryString(UriBuilder uriBuilder, string trackingId) => uriBuilder.Query = Add(uriBuilder.Query, "utm_id", trackingId);
        /// <summary>
        /// The value is escaped as a whole, so the colon and slashes of the app scheme are
        /// percent-encoded within the exitUrl parameter.
        /// </summary>
        public void AddExitUrlToQueryString(UriBuilder uriBuilder, DonationDestination destination) => uriBuilder.Query = Add(uriBuilder.Query, "exitUrl", "app://" + destination);
        public void AddDonationReferenceToQueryString(UriBuilder builder) => builder.Query = Add(builder.Query, "reference", "app");
        /// <summary>
        /// Unlike the query helpers, this leaves the value unescaped and keeps a null url null. It
        /// picks &amp; when the url already has a query, so "a?x=1" with p=v becomes
        /// "a?x=1&amp;p=v".
        /// </summary>
        public string WithParameter(string url, string paramName, string paramValue) => url == null ? null : url + (url.Contains("?") ? "&" : "?") + paramName + "=" + paramValue;
        /// <summary>
        /// Shared by the three query helpers: it escapes only the value, never the name.
        /// </summary>
        private static string Add(string query, string name, string value) => (string.IsNullOrEmpty(query) ? "" : query.TrimStart('?') + "&") + name + "=" + Uri.EscapeDataString(value);

        public void SaveFileToCacheDirectory(byte[] file, string fileName, string subDirectory)
        {
            // A null subDirectory means the cache folder itself. The directory is created first,
            // so the first write into a new subfolder does not fail.
            Directory.CreateDirectory(Path.Combine(CacheDirectoryPath, subDirectory ?? ""));
            File.WriteAllBytes(Path.Combine(CacheDirectoryPath, subDirectory ?? "", fileName), file);
        }

        public async Task<byte[]> RetrieveFileFromCacheDirectory(string fileName, string subDirectory)
        {
            var path = Path.Combine(CacheDirectoryPath, subDirectory ?? "", fileName);
            // A missing file yields null rather than an exception.
            return File.Exists(path) ? await File.ReadAllBytesAsync(path) : null;
        }

        public string CacheDirectoryPath => Path.Combine(_folder, "cache");

        public void RequestPermissionForNotifications() { }
        public bool IsDeviceRegisteredForiOSNotifications() => false;
        public bool CanShowSettingsToRegisterForNotifications() => false;
        public Task ShowDeniedPermissionsDialog() => Task.CompletedTask;
        public void PlatformInit() { }
        public Task SetPushDeviceToken(string deviceToken) => Task.CompletedTask;
        /// <summary>
        /// Asking for a rating is recorded as an opened URL, so a test can see that the app
        /// requested it.
        /// </summary>
        public void RedirectToRateApp() => OpenedUrls.Add("store://rate");
        /// <summary>
        /// Fixed values for region and package give the app the same device answers in every test.
        /// </summary>
        public string DeviceRegionCode => "GB";
        public Task AddToIndexAsync(LocalSearchIndexItem item) => Task.CompletedTask;
        public Task DeleteItemsAsync(string domain = null) => Task.CompletedTask;
        public string GCSSenderId => "";
        public string PackageName => "veldaza.tests";
        public string StoreAppId => "";
        public string RaygunAppId => "";

        public void Dispose()
        {
            // Only IOException is caught, so a delete that fails on I/O leaves the folder behind
            // instead of failing teardown; any other exception still propagates.
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Fixed version and device answers for the app-info service. The constructor takes the
    /// environment settings that the harness setup resolves when it first constructs this
    /// singleton, and passes them to CommonAppInfoService.
    /// </summary>
    public class TestAppInfoService : CommonAppInfoService
    {
        public TestAppInfoService(IEnvironmentConfigurationSettings settings) : base(settings) { }
        /// <summary>
        /// The full version string is the version and the build joined as the two methods below
        /// return them.
        /// </summary>
        public override string GetFullVersionString() => "1.0 (1)";
        public override string GetVersion() => "1.0";
        public override string GetBuild() => "1";
        public override string GetFacebookAppId() => "";
        public override string GetDeviceManufacturer() => "test";
        public override string GetDeviceName() => "test";
        public override string GetDeviceModel() => "test";
        public override string GetSystemName() => "test";
        public override string GetSystemVersion() => "1";
        public override DeviceResolution Resolution => DeviceResolution.Normal;
        public override string GetUserLocaleIdentifier() => "en_GB";
        public override string GetAdvertisingIdentifier() => "";
        public override void OpenAppSettings() { }
    }
}
