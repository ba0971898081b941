// The local server's fundraising-page requests (part of the stubs/Server stand-in): the user's
// pages, details, edits by the owner, images, updates, donations, expiry, close, cancel, reopen,
// thank-you message, e-mail notification preferences, short names and teams.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using VELDAZA.Mobile.Core.Models;
using static LocalServer.ServerApp;

namespace LocalServer
{
    public static class FundraisingApi
    {
        private const string Page = "/v1/fundraising/pages/{shortName}";

        public static void Map(WebApplication app, Store store)
        {
            // Runs act for the page's owner; 401 without good credentials, 404 for no page, 403 for
            // anyone else.
            IResult Owned(HttpRequest request, string shortName, Func<PageRecord, IResult> act)
            {
                var caller = store.Caller(request);
                if (caller == null) return Unauthorised();
                var page = store.FindPage(shortName);
                if (page == null) return Error(404, "No such page.");
                return page.Details.ConsumerId == caller.Account.AccountId ? act(page) : Error(403, "Only the page owner can do this.");
            }

            IResult Found(string shortName, Func<PageRecord, IResult> act)
            {
                var page = store.FindPage(shortName);
                if (page == null) return Error(404, "No such page.");
                return page.Details.Status == FundraisingPageStatus.Cancelled ? Error(410, "Page cancelled") : act(page);
            }

            app.MapGet("/v1/fundraising/pages", (HttpRequest request) =>
            {
                var caller = store.Caller(request);
                if (caller == null) return Unauthorised();
                return Json(store.Pages.Where(p => p.Details.ConsumerId == caller.Account.AccountId)
                    .Select(p => new FundraisingPage(store.View(p)) { CreatedDate = p.CreatedDate, PageStatus = p.Details.Status })
                    .OrderByDescending(p => p.CreatedDate).ToList());
            });

            app.MapMethods(Page, new[] { "HEAD" }, (string shortName) => store.FindPage(shortName) == null ? Results.NotFound() : Results.Ok());

            app.MapGet(Page, (string shortName) => Found(shortName, page => Json(store.View(page))));

            app.MapDelete(Page, (HttpRequest request, string shortName) => Owned(request, shortName, page =>
            {
                page.Details.Status = FundraisingPageStatus.Cancelled;
                return Results.NoContent();
            }));

            app.MapGet(Page + "/updates", (string shortName) => Found(shortName, page =>
                Json(page.Updates.OrderByDescending(u => u.CreatedDate).ThenByDescending(u => u.Id))));

            app.MapPost(Page + "/updates", async (HttpRequest request, string shortName) =>
            {
                var message = (string)(await Body(request))["Message"];
                return Owned(request, shortName, page =>
                {
                    if (string.IsNullOrWhiteSpace(message)) return Error(400, "The update has no text.");
                    var update = new UpdateRecord { Id = page.Updates.Select(u => u.Id).DefaultIfEmpty().Max() + 1, Message = message, CreatedDate = DateTime.UtcNow };
                    page.Updates.Add(update);
                    return Results.Text(Newtonsoft.Json.JsonConvert.SerializeObject(update), "application/json", statusCode: 201);
                });
            });

            app.MapDelete(Page + "/updates/{id:int}", (HttpRequest request, string shortName, int id) => Owned(request, shortName, page =>
                page.Updates.RemoveAll(u => u.Id == id) == 0 ? Error(404, "No such update.") : Results.NoContent()));

            app.MapGet(Page + "/images", (string shortName) => Found(shortName, page => Json(store.View(page).Media.Images)));

            app.MapPost(Page + "/images", async (HttpRequest request, string shortName, string caption, bool? isDefault) =>
            {
                var bytes = await Bytes(request);
                return Owned(request, shortName, page =>
                {
                    if (bytes.Length == 0) return Error(400, "The image is empty.");
                    if (isDefault == true) page.Images.ForEach(i => i.IsDefaultImage = false);
                    var url = store.StoreFile(bytes);
                    page.Images.Add(new Image { Caption = caption, Url = url, AbsoluteUrl = url, IsDefaultImage = isDefault == true || page.Images.Count == 0 });
                    return Json(new ImageUploadResult { Url = url });
                });
            });

            app.MapPut(Page + "/images/default", async (HttpRequest request, string shortName) =>
            {
                var name = (string)(await Body(request))["ImageName"];
                return Owned(request, shortName, page =>
                {
                    var image = page.Images.FirstOrDefault(i => Store.Same(i.FileName, name));
                    if (image == null) return Error(404, "No such image.");
                    page.Images.ForEach(i => i.IsDefaultImage = i == image);
                    return Results.NoContent();
                });
            });

            app.MapDelete(Page + "/images", (HttpRequest request, string shortName, string name) => Owned(request, shortName, page =>
                page.Images.RemoveAll(i => Store.Same(i.FileName, name)) == 0 ? Error(404, "No such image.") : Results.NoContent()));

            app.MapGet(Page + "/donations", (string shortName, int? pageNum, int? pageSize) => Found(shortName, page =>
                Json(store.DonationPage(store.Donations.Where(d => Store.Same(d.PageShortName, page.Details.PageShortName)), pageNum ?? 1, pageSize ?? 20))));

            // The owner's edits: each reads its body, changes the page and answers with what it now holds.
            void Edit(string path, Func<PageRecord, JObject, IResult> act) =>
                app.MapPut(Page + path, async (HttpRequest request, string shortName) =>
                {
                    var body = await Body(request);
                    return Owned(request, shortName, page => act(page, body));
                });

            Edit("/story", (page, body) => Json(page.Details.Story = (string)body["Story"]));

            Edit("/title", (page, body) => string.IsNullOrWhiteSpace((string)body["Title"]) ? Error(400, "The title is empty.")
                : Json(page.Details.Title = (string)body["Title"]));

            Edit("/summary", (page, body) =>
            {
                var summary = body.ToObject<FundraisingPageSummary>();
                page.Details.PageSummaryWhat = summary.PageSummaryWhat;
                page.Details.PageSummaryWhy = summary.PageSummaryWhy;
                page.Details.PageSummary = $"I'm {summary.PageSummaryWhat} because {summary.PageSummaryWhy}";
                return Json(summary);
            });

            Edit("/target", (page, body) =>
            {
                var target = body.ToObject<FundraisingTarget>();
                if (target.Amount < 0) return Error(400, "The target can't be below zero.");
                page.Details.FundraisingTarget = target.Amount;
                return Json(new FundraisingTarget { Amount = target.Amount, Currency = page.Details.CurrencyCode });
            });

            Edit("/offline", (page, body) =>
            {
                var amount = (decimal)body["Amount"];
                if (amount < 0) return Error(400, "The offline amount can't be below zero.");
                page.Details.TotalRaisedOffline = amount;
                return Json(new OfflineAmount { Amount = amount });
            });

            Edit("/expiry", (page, body) =>
            {
                var expiry = (DateTime)body["ExpiryDate"];
                if (page.Details.Status != FundraisingPageStatus.Active) return Error(400, "Only an open page can be extended.");
                if (expiry <= DateTime.UtcNow) return Error(400, "The expiry date must be in the future.");
                return Json(page.Details.ExpiryDate = expiry);
            });

            Edit("/reopen", (page, body) =>
            {
                var expiry = (DateTime)body["ExpiryDate"];
                if (page.Details.Status == FundraisingPageStatus.Cancelled) return Error(400, "A cancelled page can't be reopened.");
                if (expiry <= DateTime.UtcNow) return Error(400, "The expiry date must be in the future.");
                page.Details.Status = FundraisingPageStatus.Active;
                return Json(page.Details.ExpiryDate = expiry);
            });

            Edit("/close", (page, body) =>
            {
                if (page.Details.Status != FundraisingPageStatus.Active) return Error(400, "The page is not open.");
                page.Details.Status = FundraisingPageStatus.Completed;
                page.Details.ExpiryDate = DateTime.UtcNow;
                return Results.NoContent();
            });

            Edit("/thankyou", (page, body) => Json(new ThankYouMessage { ThankYou = page.ThankYou = (string)body["ThankYou"] }));

            app.MapGet(Page + "/thankyou", (HttpRequest request, string shortName) => Owned(request, shortName, page =>
                Json(new ThankYouMessage { ThankYou = page.ThankYou })));

            Edit("/notifications", (page, body) => Json(page.Notifications = body.ToObject<NotificationPreferences>()));

            app.MapGet(Page + "/notifications", (HttpRequest request, string shortName) => Owned(request, shortName, page => Json(page.Notifications)));

            app.MapPost(Page + "/donationtoken", (HttpRequest request, string shortName) =>
            {
                if (store.Caller(request) == null) return Unauthorised();
                return Found(shortName, page =>
                {
                    var token = Guid.NewGuid().ToString("N");
                    page.DonationTokens.Add(token);
                    return Json(new { Token = token });
                });
            });

            app.MapGet("/v1/shortnames/{shortName}", (string shortName) =>
            {
                var page = store.FindPage(shortName);
                var charity = store.Charities.FirstOrDefault(c => Store.Same(c.PageShortName, shortName));
                return Json(page != null ? new { Type = "Fundraising", EntityId = page.Details.PageId.ToString() }
                    : charity != null ? new { Type = "Charity", EntityId = charity.Id.ToString() }
                    : new { Type = "NotFound", EntityId = "" });
            });

            app.MapGet("/v1/teams/{shortName}", (string shortName) =>
            {
                var team = store.Teams.FirstOrDefault(t => Store.Same(t.TeamShortName, shortName));
                return team == null ? Error(404, "No such team.") : Json(team);
            });
        }
    }
}
