// The local server's account requests (part of the stubs/Server stand-in): e-mail check,
// registration, sign-in by Basic credentials or by a Facebook login, password change and reset,
// details, address, profile image, the user's donations and those the website records.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using VELDAZA.Mobile.Core.Models;
using static LocalServer.ServerApp;

namespace LocalServer
{
    public static class AccountApi
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/v1/account/validate", (HttpRequest request) =>
            {
                var caller = store.Caller(request);
                return caller == null ? Error(401, "The e-mail or password is not correct.")
                    : Json(new { IsValid = true, ConsumerId = (int)caller.Account.AccountId });
            });

            app.MapGet("/v1/account/availability", (string email) =>
            {
                var account = store.FindAccount(email);
                return Json(new { AccountType = account == null ? "None" : account.Password != null ? "BraneNo" : "Facebook" });
            });

            app.MapPost("/v1/account", async (HttpRequest request) =>
            {
                var body = await Body(request);
                var email = (string)body["Email"];
                if (string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty((string)body["Password"]))
                    return Error(400, "An e-mail address and a password are required.");
                if (store.FindAccount(email) != null)
                    return Error(409, "An account with this e-mail address already exists.");
                var account = NewAccount(store, email, (string)body["FirstName"], (string)body["LastName"], "BraneNo");
                account.Password = (string)body["Password"];
                return Results.Text("", statusCode: 201);
            });

            app.MapPost("/v1/account/password-reset", async (HttpRequest request) =>
            {
                var email = (string)(await Body(request))["Email"];
                if (store.FindAccount(email) == null)
                    return Error(404, "No account was found for this e-mail address.");
                store.PasswordResetsSent.Add(email);
                return Json(new { Sent = true });
            });

            app.MapPost("/v1/account/facebook-login", async (HttpRequest request) =>
            {
                var body = await Body(request);
                var email = (string)body["Email"];
                var facebookUserId = (string)body["FacebookUserId"];
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty((string)body["AccessToken"]))
                    return Error(400, "An e-mail address and a Facebook access token are required.");
                // Only an account already joined to Facebook (seeded so, or connected) can sign in this way.
                var account = store.Accounts.FirstOrDefault(a => a.FacebookUserId != null && a.FacebookUserId == facebookUserId) ?? store.FindAccount(email);
                if (account == null || account.FacebookUserId == null && account.FacebookAccessToken == null)
                    return Error(404, "Not Found");
                if (account.FacebookUserId != null && account.FacebookUserId != facebookUserId)
                    return Error(401, "This Facebook login belongs to another account.");
                account.FacebookUserId = facebookUserId;
                account.FacebookAccessToken = (string)body["AccessToken"];
                var token = Convert.ToBase64String(Encoding.ASCII.GetBytes(account.Account.AccountId + " " + Guid.NewGuid().ToString("N")));
                store.AccessTokens[token] = account;
                return Json(new { JGAccessToken = token });
            });

            app.MapPost("/v1/account/{userId:guid}/facebook", async (HttpRequest request, Guid userId) =>
            {
                var caller = store.Caller(request);
                if (caller == null) return Unauthorised();
                if (caller.Account.UserId != userId) return Error(403, "Not your account.");
                var token = (string)(await Body(request))["AccessToken"];
                // The real back end asks Facebook whose token it is; the Facebook stand-in's tokens name
                // their user ("fb-<user id>-<random>"). A token that names none links no user yet.
                var facebookUserId = token != null && token.StartsWith("fb-") ? token.Split('-')[1] : null;
                if (facebookUserId != null && store.Accounts.Any(a => a != caller && a.FacebookUserId == facebookUserId))
                    return Error(409, "This Facebook account has already been linked to another account.");
                caller.FacebookUserId = facebookUserId ?? caller.FacebookUserId;
                caller.FacebookAccessToken = token;
                if (!caller.Account.AccountTypes.Contains("Facebook"))
                    caller.Account.AccountTypes = caller.Account.AccountTypes.Concat(new[] { "Facebook" }).ToList();
                return Json(new { });
            });

            app.MapGet("/v1/account", (HttpRequest request) =>
            {
                var caller = store.Caller(request);
                return caller == null ? Unauthorised() : Json(store.View(caller));
            });

            app.MapPut("/v1/account/{userId:guid}", async (HttpRequest request, Guid userId) =>
            {
                var caller = store.Caller(request);
                if (caller == null) return Unauthorised();
                if (caller.Account.UserId != userId) return Error(403, "Not your account.");
                var changes = (await Body(request)).ToObject<Account>();
                if (string.IsNullOrWhiteSpace(changes.Email))
                    return Error(400, "An e-mail address is required.");
                var other = store.FindAccount(changes.Email);
                if (other != null && other != caller)
                    return Error(409, "An account with this e-mail address already exists.");
                caller.Account.Email = changes.Email;
                caller.Account.FirstName = changes.FirstName;
                caller.Account.LastName = changes.LastName;
                if (changes.Address != null) caller.Account.Address = changes.Address;
                return Json(store.View(caller));
            });

            app.MapPut("/v1/account/password", async (HttpRequest request) =>
            {
                var caller = store.Caller(request);
                if (caller == null) return Unauthorised();
                var body = await Body(request);
                if ((string)body["CurrentPassword"] != caller.Password)
                    return Error(400, "The current password is not correct.");
                if (string.IsNullOrEmpty((string)body["NewPassword"]))
                    return Error(400, "A new password is required.");
                caller.Password = (string)body["NewPassword"];
                return Json(true);
            });

            app.MapPut("/v1/account/image", async (HttpRequest request) =>
            {
                var caller = store.Caller(request);
                if (caller == null) return Unauthorised();
                var url = store.StoreFile(await Bytes(request));
                caller.Account.ProfileImageUrls = new List<ProfileImageUrl>
                {
                    new ProfileImageUrl { Key = "Size150x150Face", Value = url },
                    new ProfileImageUrl { Key = "OriginalSize", Value = url }
                };
                return Json(new { Url = url });
            });

            app.MapDelete("/v1/account/image", (HttpRequest request) =>
            {
                var caller = store.Caller(request);
                if (caller == null) return Unauthorised();
                caller.Account.ProfileImageUrls = new List<ProfileImageUrl>();
                return Json(true);
            });

            app.MapGet("/v1/account/donations", (HttpRequest request, int? pageNum, int? charityId) =>
            {
                var caller = store.Caller(request);
                if (caller == null) return Unauthorised();
                var donations = store.Donations.Where(d => d.DonorId == caller.Account.AccountId && (charityId == null || d.CharityId == charityId));
                return Json(store.DonationPage(donations, pageNum ?? 1, 20));
            });

            app.MapGet("/v1/donations/{id:int}", (int id) =>
            {
                var donation = store.Donations.FirstOrDefault(d => d.Id == id);
                return donation == null ? Error(404, "No such donation.") : Json(donation);
            });

            // What the website records when the signed-in donor gives on its donation page: to a
            // fundraising page (PageShortName) or straight to a charity (CharityId).
            app.MapPost("/v1/donations", async (HttpRequest request) =>
            {
                var donation = (await Body(request)).ToObject<DonationRecord>();
                var caller = store.Caller(request);
                if (caller == null) return Unauthorised();
                var page = donation.PageShortName == null ? null : store.FindPage(donation.PageShortName);
                var charity = store.Charities.FirstOrDefault(c => c.Id == (page?.Details.Charity?.Id ?? donation.CharityId));
                if (charity == null || (donation.PageShortName != null && page == null)) return Error(404, "No such page or charity.");
                donation.Id = store.Donations.Max(d => d.Id) + 1;
                donation.DonorId = caller.Account.AccountId;
                donation.DonorDisplayName = caller.Account.FullName;
                donation.DonationDate = DateTime.UtcNow;
                donation.PageTitle = page?.Details.Title;
                donation.PageOwnerName = page == null ? null : store.Owner(page)?.Account.FullName;
                donation.CharityId = charity.Id;
                donation.CharityName = charity.Name;
                donation.CurrencyCode = donation.DonorLocalCurrencyCode = page?.Details.CurrencyCode ?? "GBP";
                donation.DonorLocalAmount = donation.Amount;
                store.Donations.Add(donation);
                return Json(donation);
            });
        }

        private static AccountRecord NewAccount(Store store, string email, string firstName, string lastName, string accountType)
        {
            var record = new AccountRecord
            {
                Account = new Account
                {
                    Email = email,
                    FirstName = firstName,
                    LastName = lastName,
                    UserId = Guid.NewGuid(),
                    AccountId = store.Accounts.Max(a => a.Account.AccountId) + 1,
                    JoinDate = DateTime.UtcNow,
                    AccountTypes = new List<string> { accountType },
                    ProfileImageUrls = new List<ProfileImageUrl>()
                }
            };
            store.Accounts.Add(record);
            return record;
        }
    }
}
