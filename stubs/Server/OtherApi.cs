// The local server's other requests (part of the stubs/Server stand-in): charities, campaigns,
// crowdfunding pages, search, the feed, countries, currencies, push-notification categories,
// subscriptions and devices, stored images, and the postcode lookup.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using static LocalServer.ServerApp;

namespace LocalServer
{
    public static class OtherApi
    {
        public static void Map(WebApplication app, Store store)
        {
            CharityDetails Charity(int id) => store.Charities.FirstOrDefault(c => c.Id == id);

            app.MapGet("/v1/charities/{id:int}", (int id) => Charity(id) is { } charity ? Json(charity) : Error(404, "No such charity."));

            app.MapGet("/v1/charities/{id:int}/socialnetworks", (int id) =>
                Charity(id) is { } charity ? Json(charity.SocialNetworkList ?? new SocialNetworkList { SocialNetworks = new List<SocialNetworkDetails>() }) : Error(404, "No such charity."));

            app.MapGet("/v1/charities/{id:int}/donations", (int id) =>
                Charity(id) == null ? Error(404, "No such charity.") : Json(store.DonationPage(store.Donations.Where(d => d.CharityId == id), 1, 40)));

            app.MapGet("/v1/campaigns/{charityName}/{campaignName}", (string charityName, string campaignName) =>
            {
                var campaign = store.Campaigns.FirstOrDefault(c => c.CampaignUrl.EndsWith(charityName + "/" + campaignName, StringComparison.OrdinalIgnoreCase));
                return campaign == null ? Error(404, "No such campaign.") : Json(campaign);
            });

            CrowdfundingPageDetails Crowdfunding(CrowdfundingRecord record)
            {
                var details = record.Details;
                details.Pledged = store.Amount(record.Activities.Sum(a => a["PledgedAmount"]?["Amount"]?.Value<decimal>() ?? 0), details.Pitch.Amount.CurrencyCode);
                details.Raised = details.Pledged;
                return details;
            }

            app.MapGet("/v1/crowdfunding/pages", (HttpRequest request) =>
            {
                var caller = store.Caller(request);
                if (caller == null) return Unauthorised();
                return Json(new CrowdfundingPages
                {
                    CrowdfundingPageList = store.Crowdfunding.Where(c => c.Details.Owner.UserId == caller.Account.UserId.ToString()).Select(Crowdfunding)
                        .Select(d => new CrowdfundingPage(d) { Owner = d.Owner.Name, UserId = d.Owner.UserId, ProfileImageUrl = d.Owner.ProfileImageUrls?.Size150x150Face, Raised = d.Raised, Location = d.Location?.Description })
                        .ToList()
                });
            });

            CrowdfundingRecord FindCrowdfunding(string id) => store.Crowdfunding.FirstOrDefault(c => Store.Same(c.Details.Id, id));

            app.MapGet("/v1/crowdfunding/pages/{id}", (string id) =>
                FindCrowdfunding(id) is { } record ? Json(Crowdfunding(record)) : Error(404, "No such crowdfunding page."));

            app.MapGet("/v1/crowdfunding/pages/{id}/activities", (string id, int? page) =>
            {
                var record = FindCrowdfunding(id);
                if (record == null) return Error(404, "No such crowdfunding page.");
                const int pageSize = 10;
                var pageNo = Math.Max(page ?? 1, 1);
                var activities = record.Activities.OrderByDescending(a => (DateTime)a["ActivityDate"]).Skip((pageNo - 1) * pageSize).Take(pageSize).ToList();
                return Json(new { TotalCount = record.Activities.Count, Activities = activities, Count = activities.Count, PageSize = pageSize, PageNo = pageNo });
            });

            app.MapGet("/v1/search", (string q, int? limit, int? offset, string group) =>
            {
                bool Match(params string[] fields) => fields.Any(f => f != null && f.Contains(q ?? "", StringComparison.OrdinalIgnoreCase));
                var groups = new List<object>();
                var total = 0;
                void Add(string specific, string title, IEnumerable<object> hits)
                {
                    if (!string.IsNullOrEmpty(group) && group != specific) return;
                    var all = hits.ToList();
                    total += all.Count;
                    groups.Add(new { Title = title, Specific = specific, Count = all.Count, Results = all.Skip(offset ?? 0).Take(limit > 0 ? limit.Value : 10) });
                }
                Add("charity", "Charities", store.Charities.Where(c => Match(c.Name, c.Description, c.Keywords)).Select(c => new
                {
                    Id = c.Id ?? 0, c.Name, c.Description, ProfileWhat = c.ImpactStatementWhat, ProfileWhy = c.ImpactStatementWhy,
                    Logo = c.LogoAbsoluteUrl ?? "", LinkPath = c.PageShortName
                }));
                Add("fundraiser", "Fundraisers", store.Pages.Where(p => p.Details.Status == FundraisingPageStatus.Active).Select(store.View)
                    .Where(p => Match(p.Title, p.Owner, p.EventName)).Select(p => new
                    {
                        Id = (int)p.PageId, Name = p.Title, Subtext = p.Owner, Description = p.PageSummary, Logo = p.Image?.AbsoluteUrl ?? "", LinkPath = p.PageShortName
                    }));
                Add("crowdfunding", "Crowdfunding", store.Crowdfunding.Select(c => c.Details).Where(c => Match(c.Name, c.Pitch?.For)).Select((c, i) => new
                {
                    Id = i + 1, c.Name, PitchFor = c.Pitch?.For, OwnerFullName = c.Owner?.Name, Logo = c.Images?.FirstOrDefault()?.AbsoluteUrl ?? "", LinkPath = c.Id
                }));
                Add("campaign", "Campaigns", store.Campaigns.Where(c => Match(c.CampaignPageName, c.Description)).Select(c => new
                {
                    c.Id, Name = c.CampaignPageName, c.Description, Logo = c.CharityLogoUrl ?? "", Link = c.CampaignUrl
                }));
                return Json(new { GroupedResults = groups, Query = q, Limit = limit ?? 0, SpecificIndex = group, Total = total });
            });

            app.MapGet("/v1/feed", (HttpRequest request, int? take, int? skip) =>
            {
                var caller = store.Caller(request);
                if (caller == null) return Unauthorised();
                var feed = store.Feed.Where(c => caller.FeedCardIds.Contains((string)c["CardId"])).ToList();
                var window = feed.Skip(skip ?? 0).Take(take ?? 30).ToList();
                // A card's totals are the page's or the project's as they stand now.
                foreach (var card in window)
                {
                    if (card["Page"] is JObject page && store.FindPage((string)page["Url"]) is { } record)
                    {
                        page["AmountRaised"] = store.View(record).GrandTotalRaisedExcludingGiftAid;
                        page["NumberOfDonations"] = store.Donations.Count(d => Store.Same(d.PageShortName, record.Details.PageShortName));
                    }
                    if (card["Project"] is JObject project && FindCrowdfunding((string)project["ProjectShortName"]) is { } crowdfunding)
                    {
                        project["AmountRaised"] = Crowdfunding(crowdfunding).Pledged.Amount;
                        project["TotalNumberOfPledges"] = crowdfunding.Activities.Count(a => (string)a["ActivityType"] == "Pledge");
                    }
                }
                return Json(new { Owner = caller.Account.FullName, Activities = window, TotalCount = feed.Count, IsBuilding = false });
            });

            app.MapGet("/v1/currencies", () => Json(store.Currencies));
            app.MapGet("/v1/countries", () => Json(store.Countries));
            app.MapGet("/v1/notifications/categories", () => Json(store.NotificationCategories));

            // The push-notification calls name the user; only that user's credentials may make them.
            IResult Own(HttpRequest request, Guid userGuid, Func<AccountRecord, IResult> act)
            {
                var caller = store.Caller(request);
                if (caller == null) return Unauthorised();
                return caller.Account.UserId == userGuid ? act(caller) : Error(403, "Not your account.");
            }

            app.MapGet("/v1/notifications/subscriptions/{userGuid:guid}", (HttpRequest request, Guid userGuid) => Own(request, userGuid, account =>
                account.NotificationCategoryIds == null ? Error(404, "No subscriptions yet.")
                    : Json(new UserNotificationSubscriptions { UserGuid = userGuid, NotificationCategoryIds = account.NotificationCategoryIds })));

            app.MapPut("/v1/notifications/subscriptions/{userGuid:guid}", async (HttpRequest request, Guid userGuid) =>
            {
                var ids = (await Body(request))["NotificationCategoryIds"]?.ToObject<List<long>>() ?? new List<long>();
                return Own(request, userGuid, account =>
                {
                    if (ids.Any(id => store.NotificationCategories.All(c => c.Id != id))) return Error(400, "Unknown notification category.");
                    account.NotificationCategoryIds = ids.Distinct().ToList();
                    return Results.NoContent();
                });
            });

            app.MapPut("/v1/notifications/devices/{userGuid:guid}", async (HttpRequest request, Guid userGuid) =>
            {
                var device = (await Body(request)).ToObject<UserDeviceToken>();
                return Own(request, userGuid, account =>
                {
                    if (string.IsNullOrEmpty(device.DeviceToken)) return Error(400, "No device token.");
                    account.Devices.RemoveAll(d => d.DeviceToken == device.DeviceToken);
                    account.Devices.Add(device);
                    return Results.NoContent();
                });
            });

            app.MapDelete("/v1/notifications/devices/{userGuid:guid}", (HttpRequest request, Guid userGuid, string token) => Own(request, userGuid, account =>
                account.Devices.RemoveAll(d => d.DeviceToken == token) == 0 ? Error(404, "No such device.") : Results.NoContent()));

            app.MapPost("/v1/notifications/{id:int}/receipt", (HttpRequest request, int id) =>
            {
                var caller = store.Caller(request);
                if (caller == null) return Unauthorised();
                caller.ReceivedNotifications.Add(id);
                return Results.NoContent();
            });

            app.MapDelete("/v1/notifications/badge/{userGuid:guid}", (HttpRequest request, Guid userGuid) => Own(request, userGuid, account =>
            {
                account.BadgeCount = 0;
                return Results.NoContent();
            }));

            IResult File(string name) => name != null && store.Files.TryGetValue(name, out var bytes)
                ? Results.Bytes(bytes, name.EndsWith(".png") ? "image/png" : "image/jpeg") : Error(404, "No such image.");

            app.MapGet("/images/{name}", (string name) => File(name));
            app.MapGet("/Utils/imaging.ashx", (string img) => File(img));

            app.MapGet("/uk/{postcode}", (string postcode) =>
                store.Postcodes.TryGetValue(postcode.Replace(" ", "").ToUpperInvariant(), out var addresses)
                    ? Json(new GetAddressResponse { Addresses = addresses }) : Error(404, "Postcode not found."));
        }
    }
}
