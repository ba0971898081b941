/*
 * Fans analytics out to a list of providers. It listens on the messenger for analytics event
 * messages, merges each event's properties with shared device properties and per-user identity
 * properties, and forwards the result to every provider. Initialize must run before the other
 * members because it installs the providers, creates the identity dictionary and builds the common
 * properties; until then `_commonProperties` is null. SetUserIdentity stores the account key that
 * SetUserPropertiesAsync later uses to read cached account, page and donation data and push them
 * to providers as user traits. Donations and network changes become new event messages published
 * back through the messenger, so they reach providers by the same subscription path.
 */
using System;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Plugins.Messenger;
using System.Collections.Generic;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Services.DataAccess;
using VELDAZA.Mobile.Core.Models;
using System.Threading;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Models.Responses;
using Plugin.Connectivity.Abstractions;
using System.Linq;
using VELDAZA.Mobile.Core.ThreadsafeCollections;

namespace VELDAZA.Mobile.Core.Services
{
    /// <summary>
    /// Holds one shared set of property dictionaries for all providers, so any value added here
    /// appears on every provider's later events or traits.
    /// </summary>
    public class AnalyticsService : IAnalyticsService
    {
        /// <summary>
        /// Starts as an empty list so that loops run before Initialize do nothing; Initialize
        /// replaces it with the caller's list.
        /// </summary>
        private List<IAnalyticsProvider> _providers;
        private readonly IMvxMessenger _messenger;
        private readonly INetworkReachabilityService _networkService;
        /// <summary>
        /// Subscription tokens are kept in fields because the MvvmCross messenger drops a
        /// subscription once its token is no longer referenced.
        /// </summary>
        private MvxSubscriptionToken _token;
        private MvxSubscriptionToken _diagnosticInfoToken;
        /// <summary>
        /// Account key set by SetUserIdentity and used as the repository key for every cached
        /// lookup in SetUserPropertiesAsync.
        /// </summary>
        private string _email;
        /// <summary>
        /// Device and app values merged into every event. A key keeps its first value, except
        /// "ipAddress", which the reachability handler overwrites.
        /// </summary>
        private IDictionary<string, string> _commonProperties = null;
        /// <summary>
        /// Per-user values, such as the logged-in guid, merged into events after the common
        /// properties. It is emptied by ClearUserIdentity.
        /// </summary>
        private IDictionary<string, string> _identityProperties;
        private IAppInfoService _appInfoService;
        private IStorageRepository _repo;
        /// <summary>
        /// Attempt counters for the two retry loops. Each is set back to zero when its lookup
        /// succeeds or its attempt limit is passed.
        /// </summary>
        private int _donationRerieveRetryCount = 0;
        private int _accountRetieveRetryCount = 0;
        private const string LoggedInGuidCommonPropertyKey = "logged_in_guid";
        /// <summary>
        /// Guards only the counter resets. The increments use Interlocked instead.
        /// </summary>
        private object _lock = new object();
        private readonly IAccountService _accountService;

        /// <summary>
        /// Only stores dependencies. Subscriptions, providers and dictionaries are set up later by
        /// Initialize.
        /// </summary>
        public AnalyticsService(IMvxMessenger messenger, IStorageRepository repo, INetworkReachabilityService networkService, IAppInfoService appInfoService, IAccountService accountService)
        {
            _appInfoService = appInfoService;
            _networkService = networkService;
            _providers = new List<IAnalyticsProvider>();
            _messenger = messenger;
            _repo = repo;
            _accountService = accountService;
        }

        public void Initialize(List<IAnalyticsProvider> providers)
        {
            if (providers == null)
                throw new ArgumentNullException("providers");

            // Subscribing here routes every published AnalyticsEventMessage, including those this
            // class publishes itself, into SendEventToProviders.
            _token = _messenger.Subscribe<AnalyticsEventMessage>(OnAnalyticsEvent);
            _diagnosticInfoToken = _messenger.Subscribe<PopulateDiagnosticInfoMessage>(OnDiagnosticInfoEvent);
            _networkService.ReachabilityChanged += HandleReachabilityChanged;
            _providers = providers;
            _identityProperties = new ThreadSafeDictionary<string, string>();
            // Reads device and app values once, so later changes to them are not reflected except
            // for the IP address.
            SetupCommonProperties();
        }

      
       

        /// <summary>
        /// Sets the identity on each provider and sends the common properties as traits right away.
        /// It then reads the cached Account for `id` in the background; the method returns before
        /// that lookup finishes.
        /// </summary>
        public void SetUserIdentity(string id, IdentityContext context = IdentityContext.Login)
        {
            _email = id;

            foreach (IAnalyticsProvider provider in _providers)
            {
                provider.SetIdentity(id, context);
                provider.AddTraits(_commonProperties);
            }
            _repo.GetAsync<Account>(_email).ContinueWith(accountDetails =>
            {
                // A faulted lookup is ignored, so no guid trait is sent. The `?.` also covers a
                // missing account, since the lookup can yield null.
                if (!accountDetails.IsFaulted)
                {
                    if (accountDetails.Result?.UserId != null && accountDetails.Result.UserId != Guid.Empty)
                    {
                        // The guid is also kept in the identity properties, so later events carry
                        // it even for providers that only read event properties.
                        _identityProperties[LoggedInGuidCommonPropertyKey] = accountDetails.Result.UserId.ToString();

                        foreach (IAnalyticsProvider provider in _providers)
                        {
                            provider.AddTraits(_identityProperties);
                        }
                    }
                }
            });
            
        }

        /// <summary>
        /// Identity properties overwrite an existing key. Common properties keep the first value,
        /// so calling ("x","a") and then ("x","b") leaves "a". This must follow Initialize, because
        /// `_commonProperties` is null before then.
        /// </summary>
        public void AddCommonProperty(string key, string value, bool IsIdentityProperty=false)
        {
            if (IsIdentityProperty)
            {
                _identityProperties[key] = value;
            }
            else
            {
                if (!_commonProperties.ContainsKey(key)) _commonProperties.Add(key, value);
            }
        }
        
        /// <summary>
        /// Clears provider identities and per-user properties. The common properties and `_email`
        /// are left as they are.
        /// </summary>
        public void ClearUserIdentity()
        {
            foreach (IAnalyticsProvider provider in _providers)
            {
                provider.ClearIdentity();
            }

            _identityProperties.Clear();
        }

        /// <summary>
        /// Looks up a donation, pushes counters and revenue to providers, then publishes a
        /// Donation_Made event. An id of 0 returns with nothing recorded.
        /// </summary>
        public async Task RecordDonationMade(int donationId)
        {
            if(donationId == 0)
            {
                return;
            }
            // The message is built first so that properties gathered in the provider loop can be
            // added to it before it is published.
            AnalyticsEventMessage donationMadeAnalytics = new AnalyticsEventMessage(this, AnalyticsEvent.Donation_Made);
            donationMadeAnalytics.EventProperties["DonationId"] = donationId.ToString();
            try
            {
                Donation donation = null;
                // Each attempt raises the counter. While it is at most 5, the local database is
                // tried; each miss waits 5 seconds, starts another attempt and returns. Trace:
                // attempts 1–5 miss the database, and attempt 6 sees a count of 6, skips the
                // database and falls through to the remote lookup.
                Interlocked.Increment(ref _donationRerieveRetryCount);
                if (_donationRerieveRetryCount <= 5)
                {
                    donation = await _accountService.GetDonationDetailsFromDBAsync(donationId)
                                                        .ConfigureAwait(false);
                    if (donation == null)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(5D))
                                  .ConfigureAwait(false);
                        RecordDonationMade(donationId);
                        return;
                    }
                }
                
                    // Reached both after a database hit and after the limit is passed, so the next
                    // donation starts counting from zero.
                    lock (_lock)
                    {
                        _donationRerieveRetryCount = 0;
                    }

                // Remote fallback. It only runs when the database gave nothing, for example once
                // the attempt limit is passed.
                if (donation == null)
                {
                    ServiceResponse<Donation> response = await _accountService.GetDonationDetailsAsync(donationId);
                    if (response.Success)
                    {
                        donation = response.Data;
                    }
                }
                
                // With no donation found, no event is published and no counters move.
                if (donation == null) return;
                
                // Counters and revenue are sent to each provider. The event properties are
                // rewritten with the same values on every pass, so their final content does not
                // depend on the provider count.
                foreach (IAnalyticsProvider provider in _providers)
                {
                    provider.Increment("Donation count",1);

                    if (donation.Amount.HasValue)
                    {
                        // Amount is a nullable numeric that is converted to float for the provider
                        // revenue and increment calls.
                        provider.TrackRevenue(Convert.ToSingle(donation.Amount.Value));
                        provider.Increment("Donation total GBP equiv",Convert.ToSingle(donation.Amount.Value));
                        donationMadeAnalytics.EventProperties["Amount"] = donation.Amount.ToString();
                    }
                    // Per-currency counters are only sent when both the code and the local amount
                    // exist. Their keys embed the code, for example "Donation count USD".
                    if (!string.IsNullOrEmpty(donation.DonorLocalCurrencyCode) && donation.DonorLocalAmount.HasValue)
                    {
                        provider.Increment(string.Format("Donation count {0}",donation.DonorLocalCurrencyCode),1);
                        provider.Increment(string.Format("Donation amount {0}", donation.DonorLocalCurrencyCode), Convert.ToSingle(donation.DonorLocalAmount.Value));
                        donationMadeAnalytics.EventProperties["DonorLocalCurrencyCode"]=string.Format("{0}",donation.DonorLocalCurrencyCode);
                        donationMadeAnalytics.EventProperties["DonorLocalAmount"]=string.Format("{0}", donation.DonorLocalAmount);

                    }

                    // string.Format with "{0}" turns a null field into an empty string rather than
                    // failing.
                    donationMadeAnalytics.EventProperties["pageShortName"]=string.Format("{0}", donation.PageShortName);
                    donationMadeAnalytics.EventProperties["CharityId"]=string.Format("{0}", donation.CharityId);
                    donationMadeAnalytics.EventProperties["PageOwnerName"]=string.Format("{0}", donation.PageOwnerName);
                    donationMadeAnalytics.EventProperties["PageTitle"]=string.Format("{0}", donation.PageTitle);
                    donationMadeAnalytics.EventProperties["PageId"]=string.Format("{0}", donation.PageId);
                    donationMadeAnalytics.EventProperties["CharityName"]=string.Format("{0}", donation.CharityName);
                    donationMadeAnalytics.EventProperties["Source"]=string.Format("{0}", donation.Source);
                }

                // The published message comes back through OnAnalyticsEvent, which adds the common
                // and identity properties before sending it to providers.
                _messenger.Publish(donationMadeAnalytics);

                
            }
            catch (Exception ex)
            {
                // Failures are published as messages rather than rethrown, so callers awaiting
                // this task do not see them.
                _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }
        }

        private void OnAnalyticsEvent(AnalyticsEventMessage message)
        {
            SendEventToProviders(message.Event, message.EventProperties);
            
        }

        /// <summary>
        /// Only stores the guid for later events. Unlike SetUserIdentity, it sends no traits. An
        /// empty guid is ignored.
        /// </summary>
        private void OnDiagnosticInfoEvent(PopulateDiagnosticInfoMessage message)
        {
            if (message.UserId != Guid.Empty)
                _identityProperties[LoggedInGuidCommonPropertyKey] = message.UserId.ToString();
        }

        /// <summary>
        /// Merges into the passed dictionary itself, so a message's EventProperties gains the extra
        /// keys. The event's own keys win: if it already holds "appVersion", that value is kept.
        /// </summary>
        private void SendEventToProviders(AnalyticsEvent e, IDictionary<string, string> properties = null)
        {
            if (properties == null)
                properties = new Dictionary<string, string>();
            
            // apply common properties
            foreach (var commonProperty in _commonProperties)
                if (!properties.ContainsKey(commonProperty.Key))
                    properties.Add(commonProperty);

			// Identity properties are merged after the common ones, so on a shared key the common
			// value is kept.
			foreach (var identityProperty in _identityProperties)
				if (!properties.ContainsKey(identityProperty.Key))
					properties.Add(identityProperty);

			foreach (IAnalyticsProvider provider in _providers)
                provider.RecordEvent(e, properties);
        }

        /// <summary>
        /// Replaces any existing dictionary, so properties added through AddCommonProperty before
        /// this runs are lost.
        /// </summary>
        void SetupCommonProperties()
        {
            _commonProperties = new ThreadSafeDictionary<string, string>();
            _commonProperties.Add("isMobile", "true");
            _commonProperties.Add("appBuild", _appInfoService.GetBuild());
            _commonProperties.Add("appVersion", _appInfoService.GetVersion());
            _commonProperties.Add("deviceManufacturer", _appInfoService.GetDeviceManufacturer());
            _commonProperties.Add("deviceName", _appInfoService.GetDeviceName());
            _commonProperties.Add("deviceModel", _appInfoService.GetDeviceModel());
            _commonProperties.Add("systemName", _appInfoService.GetSystemName());
            _commonProperties.Add("systemVersion", _appInfoService.GetSystemVersion());
            _commonProperties.Add("user_language", _appInfoService.GetUserLocaleIdentifier());
            _commonProperties.Add("idfa", _appInfoService.GetAdvertisingIdentifier());
            
        }
        
        /// <summary>
        /// Sets "ipAddress" to "offline" when disconnected, or to the address the network service
        /// reports. It then publishes Network_Changed, which carries the new ipAddress through the
        /// common properties.
        /// </summary>
        async void HandleReachabilityChanged(object sender, ConnectivityChangedEventArgs e)
        {
           string ip = "offline";
            if (e.IsConnected)
                ip = await _networkService.GetIpAddressOrCellularAsync();

            if (_commonProperties.ContainsKey("ipAddress")) _commonProperties["ipAddress"] = ip;
            else _commonProperties.Add("ipAddress", ip);

            AnalyticsEventMessage networkChanged = new AnalyticsEventMessage(this, AnalyticsEvent.Network_Changed);
            networkChanged.EventProperties.Add("newStatus", ip);

            _messenger.Publish(networkChanged);
                
        }

        /// <summary>
        /// Pushes the user's profile, page and donation facts to providers as traits, based on
        /// cached data read by `_email`.
        /// </summary>
        public async Task SetUserPropertiesAsync()
        {
            Interlocked.Increment(ref _accountRetieveRetryCount);
            // The counter is reset after an account is found. Once it passes 5, the call returns
            // and the counter is reset, so the next call starts again from zero.
            if (_accountRetieveRetryCount > 5)
            {
                lock (_lock)
                {
                    _accountRetieveRetryCount = 0;
                }
                return;
            }
            // If the account is missing, the method waits 5 seconds, starts another attempt and
            // returns. The sixth attempt resets the counter and returns with no traits sent.
            var accountDetails = await _repo.GetAsync<Account>(_email)
                                            .ConfigureAwait(false);
            if (accountDetails == null)
            {
                await Task.Delay(TimeSpan.FromSeconds(5D))
                          .ConfigureAwait(false);
                SetUserPropertiesAsync();
                return;
            }

            lock (_lock)
            {
                _accountRetieveRetryCount = 0;
            }

            // The email doubles as the "id" trait.
            var userIdentityTraits = new Dictionary<string, string>
            {
                {"id", accountDetails.Email},
                {"$email", accountDetails.Email},
                {"$first_name", accountDetails.FirstName},
                {"$last_name", accountDetails.LastName}
            };

            foreach (var provider in _providers)
            {
                provider.AddTraits(userIdentityTraits);
            }

            // A numeric code string is cast to AcceptedIsoCurrencyCode and the member name is
            // used. A non-numeric code is used as is, except "XXX", which becomes GBP.
            if ((accountDetails?.TotalRaisedWithCurrency?.CurrencyCode)!=null
                &&(accountDetails?.TotalRaisedWithCurrency?.CurrencyCode)!=null )
            {
                try
                {
                    int raisedCodeValue;
                    string raisedCurrencyCode;
                    if (Int32.TryParse(accountDetails.TotalRaisedWithCurrency.CurrencyCode, out raisedCodeValue))
                        raisedCurrencyCode = ((AcceptedIsoCurrencyCode) raisedCodeValue).ToString();
                    else
                        raisedCurrencyCode = accountDetails.TotalRaisedWithCurrency.CurrencyCode != "XXX"
                            ? accountDetails.TotalRaisedWithCurrency.CurrencyCode
                            : AcceptedIsoCurrencyCode.GBP.ToString();

                    // "f2" gives two decimals under the current culture, for example 12.5 becomes
                    // "12.50" with a dot separator.
                    var amount = accountDetails.TotalRaisedWithCurrency.Amount.ToString("f2");

                    foreach (var provider in _providers)
                    {
                        provider.AddTraits(new Dictionary<string, string>
                        {
                            {
                                string.Format("Total raised on VELDAZA {0}",raisedCurrencyCode),amount
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Each trait group has its own try block, so a failure here still lets the
                    // later groups run.
                    _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                }
            }
            // Parses the currency code the same way as the raised total, but without the "XXX"
            // substitution. "Is donor" is "true" only for an amount above zero.
            if ((accountDetails?.TotalDonatedWithCurrency?.CurrencyCode) != null
                && (accountDetails?.TotalDonatedWithCurrency?.CurrencyCode) != null)
            {
                try
                {
                    int donatedCodeValue;
                    string donatedCurrencyCode;
                    if (Int32.TryParse(accountDetails.TotalDonatedWithCurrency.CurrencyCode, out donatedCodeValue))
                        donatedCurrencyCode = ((AcceptedIsoCurrencyCode) donatedCodeValue).ToString();
                    else
                    {
                        donatedCurrencyCode = accountDetails.TotalDonatedWithCurrency.CurrencyCode;
                    }

                    var amount = accountDetails.TotalDonatedWithCurrency.Amount.ToString("f2");

                    foreach (var provider in _providers)
                    {
                        provider.AddTraits(new Dictionary<string, string>
                        {
                            {
                                "Is donor",
                                accountDetails.TotalDonatedWithCurrency.Amount > decimal.Zero
                                    ? "true"
                                    : "false"
                            }
                        });

                        provider.AddTraits(new Dictionary<string, string>
                        {
                            {
                                string.Format("Total donated on VELDAZA {0}",donatedCurrencyCode),amount
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                }
            }
            try
            {
                // Cached crowdfunding pages for the user. A null result sends no crowdfunder
                // traits at all, whereas an empty list sends "false" for both.
                var cfps = await _repo.GetAsync<List<CrowdfundingPage>>(_email)
                                      .ConfigureAwait(false);
                if (cfps != null)
                {
                    var isActive = cfps.Any(p => p.Status == CrowdfundingPageStatus.Active);
                    var isCrowdfunder = cfps.Any();

                    foreach (var provider in _providers)
                    {
                        provider.AddTraits(new Dictionary<string, string>
                        {
                            {"Is crowdfunder", isCrowdfunder ? "true" : "false"}
                        });

                        provider.AddTraits(new Dictionary<string, string>
                        {
                            {"Is  active crowdfunder", isActive ? "true" : "false"}
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }
            try
            {
                // Fundraising pages follow the same pattern. The active page chosen is the newest
                // active page by CreatedDate.
                var frps = await _repo.GetFundraisingPagesAsync(_email)
                                      .ConfigureAwait(false);
                if (frps != null)
                {
                    var isActive = frps.Any(p => p.PageStatus == FundraisingPageStatus.Active);
                    var isFundraiser = frps.Any();

                    var activePage = frps.OrderByDescending(p => p.CreatedDate)
                        .FirstOrDefault(p => p.PageStatus == FundraisingPageStatus.Active);

                    foreach (var provider in _providers)
                    {
                        provider.AddTraits(new Dictionary<string, string>
                        {
                            {"Is fundraiser", isFundraiser ? "true" : "false"}
                        });

                        provider.AddTraits(new Dictionary<string, string>
                        {
                            {"Is active fundraiser", isActive ? "true" : "false"}
                        });

                        // The event name trait is sent only when an active page exists, so a stale
                        // value is never overwritten with nothing.
                        if (activePage != null)
                        {
                            provider.AddTraits(new Dictionary<string, string>
                            {
                                {"Active fundraising: event name", activePage.EventName}
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }
            try
            {
                // Donations are cached in numbered pages keyed "{email}-1", "{email}-2" and so on.
                // Page 1 must be non-empty for any donor traits to be sent.
                var donations = await _repo.GetAsync<DonationList>($"{_email}-1")
                                           .ConfigureAwait(false);
                if ((donations?.Donations != null) && (donations.Donations.Any()))
                {

                    // there are more donations pages
                    var donationList = new ThreadsafeCollections.ThreadSafeList<Donation>(donations.Donations);
                    // Reads at most 10 more pages (keys -2 to -11) and stops at the first missing
                    // or empty page. Trace: if pages 1–3 exist, -2 and -3 are added and -4 ends
                    // the loop.
                    for (int i = 0; i < 10; i++)
                    {
                        donations = await _repo.GetAsync<DonationList>($"{_email}-{i + 2}")
                                               .ConfigureAwait(false);
                        if ((donations?.Donations != null) && (donations.Donations.Any()))
                        {
                            donationList.AddRange(donations.Donations);
                            continue;
                        }
                        break;
                    }

                    var isCrowdfundingDonor = donationList.Any(d => d.Source == DonationSource.Crowdfunding);
                    var isDirectDonor = donationList.Any(d => d.Source == DonationSource.DirectDonations);
                    // A fundraising donor is one with either sponsorship source. Each flag is true
                    // if any donation in the pages read matches.
                    var isFundraisingDonor = donationList.Any(d => d.Source == DonationSource.SponsorshipDonations || d.Source == DonationSource.SponsoredDonationCampaign);
                    var isCampaignDonor = donationList.Any(d => d.Source == DonationSource.DirectDonationCampaign);

                    foreach (var provider in _providers)
                    {
                        // Booleans formatted this way become "True"/"False", unlike the lowercase
                        // strings used by the page traits above.
                        provider.AddTraits(new Dictionary<string, string>
                        {
                            {"Is direct donor", $"{isDirectDonor}"}
                        });

                        provider.AddTraits(new Dictionary<string, string>
                        {
                            {"Is fundraising donor", $"{isFundraisingDonor}"}
                        });

                        provider.AddTraits(new Dictionary<string, string>
                        {
                            {"Is crowdfunding donor", $"{isCrowdfundingDonor}"}
                        });
                        provider.AddTraits(new Dictionary<string, string>
                        {
                            {"Is campaign donor", $"{isCampaignDonor}"}
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the donation pages are published like the other groups, after the
                // earlier traits have already been sent.
                _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }
        }
    }
}
