// The local server's in-memory state (part of the stubs/Server stand-in): loaded from seed.json,
// with "{server}" in it replaced by the server's own address; totals are worked out on each read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Campaign;
using Image = VELDAZA.Mobile.Core.Models.Image;

namespace LocalServer
{
    public class AccountRecord
    {
        public string Password;
        public string FacebookUserId;
        public string FacebookAccessToken;
        /// <summary>The feed cards (CardId) this account sees; a new account sees none.</summary>
        public List<string> FeedCardIds = new List<string>();
        public Account Account;
        public List<long> NotificationCategoryIds;
        public List<UserDeviceToken> Devices = new List<UserDeviceToken>();
        public List<int> ReceivedNotifications = new List<int>();
        public int BadgeCount;
    }

    public class PageRecord
    {
        public FundraisingPageDetails Details;
        public DateTime CreatedDate;
        public List<UpdateRecord> Updates = new List<UpdateRecord>();
        public List<Image> Images = new List<Image>();
        public string ThankYou;
        public NotificationPreferences Notifications = new NotificationPreferences();
        public List<string> DonationTokens = new List<string>();
    }

    public class UpdateRecord
    {
        public int Id;
        public string Message;
        public DateTime CreatedDate;
        public string Video;
    }

    /// <summary>A donation, and the account that made it.</summary>
    public class DonationRecord : Donation
    {
        public long DonorId;
    }

    public class CrowdfundingRecord
    {
        public CrowdfundingPageDetails Details;
        public List<JObject> Activities = new List<JObject>();
    }

    public class Store
    {
        public List<AccountRecord> Accounts;
        public List<PageRecord> Pages;
        public List<DonationRecord> Donations;
        public List<CharityDetails> Charities;
        public List<CrowdfundingRecord> Crowdfunding;
        public List<CampaignDetails> Campaigns;
        public List<JObject> Feed;
        public List<Team> Teams;
        public List<Country> Countries;
        public List<Currency> Currencies;
        public List<NotificationCategory> NotificationCategories;
        public Dictionary<string, List<string>> Postcodes;
        public Dictionary<string, byte[]> Files;

        [JsonIgnore] public string BaseUrl;
        [JsonIgnore] public Dictionary<string, AccountRecord> AccessTokens = new Dictionary<string, AccountRecord>();
        [JsonIgnore] public List<string> PasswordResetsSent = new List<string>();

        public static Store Load(string baseUrl)
        {
            using var reader = new StreamReader(typeof(Store).Assembly.GetManifestResourceStream("LocalServer.seed.json"));
            var store = JsonConvert.DeserializeObject<Store>(reader.ReadToEnd().Replace("{server}", baseUrl));
            store.BaseUrl = baseUrl;
            return store;
        }

        public static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        public AccountRecord FindAccount(string email) => Accounts.FirstOrDefault(a => Same(a.Account.Email, email));

        /// <summary>The account named by the request's Basic or Bearer credentials, or null.</summary>
        public AccountRecord Caller(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            if (header.StartsWith("Bearer "))
                return AccessTokens.GetValueOrDefault(header.Substring(7));
            if (!header.StartsWith("Basic ")) return null;
            try
            {
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6)));
                var colon = pair.IndexOf(':');
                var account = colon < 0 ? null : FindAccount(pair.Substring(0, colon));
                return account != null && account.Password != null && account.Password == pair.Substring(colon + 1) ? account : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        public PageRecord FindPage(string shortName) => Pages.FirstOrDefault(p => Same(p.Details.PageShortName, shortName));

        public AccountRecord Owner(PageRecord page) => Accounts.FirstOrDefault(a => a.Account.AccountId == page.Details.ConsumerId);

        public string StoreFile(byte[] bytes)
        {
            var name = Guid.NewGuid().ToString("N") + ".jpg";
            Files[name] = bytes;
            return BaseUrl + "/images/" + name;
        }

        /// <summary>The page's details with its totals, owner and images as they stand now.</summary>
        public FundraisingPageDetails View(PageRecord page)
        {
            var details = page.Details;
            var owner = Owner(page)?.Account;
            details.TotalRaisedOnline = Donations.Where(d => Same(d.PageShortName, details.PageShortName)).Sum(d => d.Amount ?? 0);
            details.GrandTotalRaisedExcludingGiftAid = details.TotalRaisedOnline + details.TotalRaisedOffline;
            details.TotalRaisedPercentageOfFundraisingTarget = details.FundraisingTarget == 0 ? 0
                : Math.Round(details.GrandTotalRaisedExcludingGiftAid * 100 / details.FundraisingTarget, 2);
            details.Owner = owner?.FullName;
            details.OwnerProfileImageUrls = new FundraisingPageDetails.ProfileImageUrl
            {
                OriginalSize = owner?.ProfileImageUrls?.FirstOrDefault(u => u.Key == "OriginalSize")?.Value,
                Size150x150Face = owner?.PrimaryProfileImageUrl
            };
            var images = page.Images.OrderByDescending(i => i.IsDefaultImage).ToList();
            details.Media = new Media { Images = images };
            details.Image = images.FirstOrDefault();
            var charity = Charities.FirstOrDefault(c => c.Id == details.Charity?.Id);
            if (charity != null)
                details.Charity = new Charity
                {
                    Id = charity.Id, Name = charity.Name, Description = charity.Description, LogoUrl = charity.LogoAbsoluteUrl,
                    ProfilePageUrl = charity.ProfilePageUrl, PageShortName = charity.PageShortName, SocialNetworkList = charity.SocialNetworkList
                };
            return details;
        }

        /// <summary>The account with its page counts and per-currency totals as they stand now.</summary>
        public Account View(AccountRecord record)
        {
            var account = record.Account;
            var pages = Pages.Where(p => p.Details.ConsumerId == account.AccountId).Select(View).ToList();
            var donated = Donations.Where(d => d.DonorId == account.AccountId).ToList();
            account.ActivePageCount = pages.Count(p => p.Status == FundraisingPageStatus.Active);
            account.CompletedPagesCount = pages.Count(p => p.Status == FundraisingPageStatus.Completed);
            account.TotalDonated = donated.Sum(d => d.Amount ?? 0);
            account.TotalRaised = pages.Sum(p => p.GrandTotalRaisedExcludingGiftAid);
            account.DonationTotalsInSupportedCurrencies = donated.GroupBy(d => d.DonorLocalCurrencyCode)
                .Select(g => Amount(g.Sum(d => d.DonorLocalAmount ?? 0), g.Key)).ToList();
            account.RaisedTotalsInSupportedCurrencies = pages.Where(p => p.Status != FundraisingPageStatus.Cancelled).GroupBy(p => p.CurrencyCode)
                .Select(g => Amount(g.Sum(p => p.GrandTotalRaisedExcludingGiftAid), g.Key)).ToList();
            return account;
        }

        public AmountWithCurrency Amount(decimal amount, string currencyCode) =>
            new AmountWithCurrency(amount, Currencies.FirstOrDefault(c => c.CurrencyCode == currencyCode)?.CurrencySymbol) { CurrencyCode = currencyCode };

        /// <summary>One page of donations, newest first.</summary>
        public object DonationPage(IEnumerable<Donation> donations, int pageNumber, int pageSize)
        {
            var all = donations.OrderByDescending(d => d.DonationDate).ThenByDescending(d => d.Id).ToList();
            pageNumber = Math.Max(pageNumber, 1);
            pageSize = pageSize > 0 ? pageSize : 20;
            var page = all.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList();
            return new DonationList
            {
                Donations = page,
                Pagination = new Pagination
                {
                    PageNumber = pageNumber,
                    PageSizeRequested = pageSize,
                    PageSizeReturned = page.Count,
                    TotalResults = all.Count,
                    TotalPages = (all.Count + pageSize - 1) / pageSize
                }
            };
        }
    }
}
