/*
 * Builds the device's local search index from the signed-in user's feed, fundraising pages,
 * crowdfunding pages and donations. Each record becomes a LocalSearchIndexItem, tagged with a
 * content type and a domain, and is handed to the indexer. Each Update method reads cached data
 * from the local database first and calls the remote service only when that cache is empty; the
 * feed also refetches when it holds fewer activities than its total count. Item Ids are lowercased
 * absolute URLs built from the configured website or crowdfunding root. The Update methods catch
 * exceptions and publish them through the messenger instead of rethrowing them, while the last two
 * methods forward straight to the indexer.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ThreadsafeCollections;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Services
{
    /// <summary>
    /// Adapts domain data from several services into search index entries, so the indexer itself
    /// never needs to know about feeds, pages or donations.
    /// </summary>
    public class LocalSearchIndexService : ILocalSearchIndexService
    {
        /// <summary>
        /// Receives every built entry and also carries out deletion; this class adds nothing on top
        /// of it for those two forwarding calls.
        /// </summary>
        private readonly ILocalSearchIndexerService _localSearchIndexer;
        private readonly IFeedService _feedService;
        private readonly IAccountService _accountService;
        /// <summary>
        /// Supplies WebsiteRootUrl and CrowdfundingRootUrl, the bases every entry Id is resolved
        /// against.
        /// </summary>
        private readonly IEnvironmentConfigurationSettings _configurationSettings;
        /// <summary>
        /// Used only to publish caught exceptions as messages, so failures surface to listeners
        /// instead of to callers.
        /// </summary>
        private readonly IMvxMessenger _messenger;
        private readonly IFundraisingService _fundraisingService;
        private readonly IUserService _userService;
        private readonly ICrowdfundingService _crowdfundingService;

        public LocalSearchIndexService(
            ILocalSearchIndexerService localSearchIndexer,
            IFeedService feedservice,
            IAccountService accountService,
            IEnvironmentConfigurationSettings configuration,
            IMvxMessenger messenger,
            IFundraisingService fundraisingService,
            IUserService userService,
            ICrowdfundingService crowdfundingService)
        {
            _localSearchIndexer = localSearchIndexer;
            _feedService = feedservice;
            _accountService = accountService;
            _configurationSettings = configuration;
            _messenger = messenger;
            _fundraisingService = fundraisingService;
            _userService = userService;
            _crowdfundingService = crowdfundingService;
        }

        /// <summary>
        /// Indexes fundraising, supporter-donation and crowdfunding activities from the feed,
        /// paging the feed from the service first when the cached copy is missing or incomplete.
        /// </summary>
        public async Task UpdateFeedItemsAsync()
        {
            try
            { 
                // Starts from the database copy of the feed; it may be null on first run.
                Models.Feed.Feed feed = await _feedService.GetFeedFromDB().ConfigureAwait(false);

            
                // A failure while refreshing is reported and then swallowed here, so indexing
                // below still runs with whatever feed holds at that point: the cached feed, a
                // partly paged one, or a placeholder.
                try
                {
                    // Example: a cached feed with 20 activities and TotalCount 50 is refetched,
                    // while one with 50 of 50 is indexed as is.
                    if (feed == null || feed.Activities.Count < feed.TotalCount)
                    {
                        // A missing feed is replaced by an empty one with TotalCount -1, so later
                        // code has an object to work with even if the account lookup fails.
                        feed = feed ?? new Models.Feed.Feed() {TotalCount =-1};

                        var account = await _accountService.GetAccountAsync().ConfigureAwait(false);

                        // Paging needs the user's id, so without a successful account result the
                        // feed is left as it was.
                        if (account.Success && account.Data != null) {
                            var page = 1;
                            var response = await _feedService.GetFeed(page, account.Data.UserId).ConfigureAwait(false);

                            // A successful first page replaces the cached feed entirely rather
                            // than merging with it.
                            if (response?.Success == true)
                                feed = response.Data;

                            // Keeps fetching pages until the collected activities reach the
                            // reported total. Example: page 1 gives 20 of 50, page 2 brings it to
                            // 40, page 3 adds 10 to reach 50, and the loop ends.
                            while (response.Success && feed.Activities.Count < feed.TotalCount)
                            {
                                Interlocked.Increment(ref page);

                                // Caps the fetch at ten pages. The first page is fetched before
                                // the loop, and pages 2 to 10 inside it; reaching 11 breaks.
                                if (page > 10)
                                    break;

                                response = await _feedService.GetFeed(page, account.Data.UserId).ConfigureAwait(false);

                                // An empty or failed page ends paging, so a total that never
                                // matches the returned data cannot keep the loop running.
                                if (response != null && response.Success && response.Data.Activities.Any()) {
                                    feed.Activities.AddRange(response.Data.Activities);
                                    // Takes the server's latest total each time, so a total that
                                    // changes between pages moves the stopping point.
                                    feed.TotalCount = response.Data.TotalCount;
                                } else
                                    break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                }

                // Runs whether or not the refresh above succeeded; a feed with no activities
                // indexes nothing.
                if (feed != null && feed.Activities.Any())
                {
                    // Each of these activities can yield up to two entries: one for the
                    // fundraising page, and one for its cause.
                    var items = feed.Activities.Where(a => a.ActivityType == FeedActivityType.Fundraising || a.ActivityType == FeedActivityType.SupporterDonation);
                    foreach (var item in items)
                    {
                        // The Id resolves the page's relative URL against the website root and
                        // lowercases it, so paths that differ only in case give the same Id. If
                        // the root lacks a trailing slash, standard Uri resolution replaces its
                        // last segment.
                        _localSearchIndexer.AddToIndexAsync(new LocalSearchIndexItem
                            {
                                ContentType = LocalSearchItemIndexContentType.Fundraising,
                                Id = (new Uri(new Uri(_configurationSettings.WebsiteRootUrl),item.Page.Url)).ToString().ToLowerInvariant(),
                                Title = item.Page.Title,
                                Description = string.Format("{0} {1} is fundraising for {2}", item?.Page?.Creator?.FirstName, item?.Page?.Creator?.LastName, item?.Cause?.Name),
                                ThumbnailImageUrl =  item?.Page?.PhotoURL,
                                IndexDomain = LocalSearchIndexDomains.FeedItems,
                                ContentCreationDate=item?.Page?.CreatedDateTime
                            });

                        // Activities without a cause get only the page entry; the charity entry
                        // would need the cause's URL.
                        if (item.Cause == null) continue;

                        // The charity entry keeps the feed domain but uses the Charity content
                        // type, with the cause name built into the title.
                        _localSearchIndexer.AddToIndexAsync(new LocalSearchIndexItem
                        {
                            ContentType = LocalSearchItemIndexContentType.Charity,
                            Id = (new Uri(new Uri(_configurationSettings.WebsiteRootUrl), item.Cause.Url)).ToString().ToLowerInvariant(),
                            Title = string.Format("{0} on CauseHub", item.Cause.Name),
                            Description = item.Cause.Description,
                            ThumbnailImageUrl = item?.Cause?.LargeLogoUrl,
                            IndexDomain = LocalSearchIndexDomains.FeedItems
                        });
                    }

                    // Crowdfunding activities, both active and funded, are indexed against the
                    // crowdfunding root and use the project short name as the relative path.
                    var crowdfundingItems = feed.Activities.Where(a => a.ActivityType == FeedActivityType.CrowdFundingActive || a.ActivityType == FeedActivityType.CrowdFundingFunded);

                    foreach (var item in crowdfundingItems)
                    {
                        // Title and description draw on the project's creator, pitch and story
                        // through null-conditional access, so missing parts become empty text in
                        // the format string.
                        _localSearchIndexer.AddToIndexAsync(new LocalSearchIndexItem
                            {
                                ContentType = LocalSearchItemIndexContentType.Crowdfunding,
                                Id = (new Uri(new Uri(_configurationSettings.CrowdfundingRootUrl), item.Project.ProjectShortName)).ToString().ToLowerInvariant(),
                                Title = string.Format("{0} is crowdfunding to {1} because {2}", item?.Project?.Creator?.FirstName, item?.Project?.Pitch?.PitchFor, item?.Project?.Pitch?.PitchBecause),
                                Description = item?.Project?.Story?.Problem,
                                ThumbnailImageUrl = item?.Project?.Media?.InitialImageUrl,
                                IndexDomain = LocalSearchIndexDomains.FeedItems
                            });
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches anything outside the inner refresh block, including failures while
                // building entries, which stops indexing of the remaining activities.
                _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }
        }

        /// <summary>
        /// Indexes the current user's own fundraising pages under the MyPagesItems domain, newest
        /// first.
        /// </summary>
        public async Task UpdateMyPageItemsAsync()
        {
            try
            {
                var user = await _userService.GetCurrentUser().ConfigureAwait(false);

                // Without a current user or an email there is nothing to look up, and the method
                // ends without indexing.
                if (user?.Email != null)
                {
                    var email = user.Email;
                    // The database lookup is keyed by email; the service fallback below takes no
                    // argument.
                    var fundraisingPages = await _fundraisingService.GetFundraisingPagesFromDBAsync(email).ConfigureAwait(false);
                    // The service is asked only when the cache returned nothing, so a non-empty
                    // cache is never refreshed here.
                    if (fundraisingPages == null || !fundraisingPages.Any())
                    {
                        var response = await _fundraisingService.GetFundraisingPagesAsync().ConfigureAwait(false);
                        if (response != null && response.Success)
                        {
                            fundraisingPages = response.Data;
                        }
                    }

                    if (fundraisingPages != null && fundraisingPages.Any())
                    {
                        var items = fundraisingPages;
                        // Orders by CreatedDate descending, so the most recent pages are added to
                        // the index first.
                        var orderedItems = items.OrderByDescending(i => i.CreatedDate);
                        foreach (var item in orderedItems)
                        {
                            // Each page is wrapped on its own, so one page that fails is reported
                            // and the loop goes on to the next.
                            try
                            {
                                // Page details come only from the database; when they are missing,
                                // the charity name and image below resolve to null.
                                item.PageDetails = await _fundraisingService.GetFundraisingPageDetailsFromDBAsync(item.PageShortName).ConfigureAwait(false);

                                // The Id here uses PageShortName directly as the relative path,
                                // unlike the feed, which uses the page's URL.
                                _localSearchIndexer.AddToIndexAsync(new LocalSearchIndexItem
                                    {
                                        ContentType = LocalSearchItemIndexContentType.Fundraising,
                                        Id = (new Uri(new Uri(_configurationSettings.WebsiteRootUrl), item.PageShortName)).ToString().ToLowerInvariant(),
                                        Title = item.PageTitle,
                                        Description = string.Format("You are fundraising for {0}.", item.PageDetails?.Charity?.Name),
                                        ThumbnailImageUrl = item.PageDetails?.Image?.AbsoluteUrl,
                                        IndexDomain = LocalSearchIndexDomains.MyPagesItems,
                                        ContentCreationDate = item.CreatedDate
                                    });
                            }
                            catch (Exception ex)
                            {
                                _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }
        }

        /// <summary>
        /// Same database-then-service pattern as the fundraising pages, applied to the user's
        /// crowdfunding pages under the MyCrowdfundingPages domain.
        /// </summary>
        public async Task UpdateMyCrowdfundingPageItemsAsync()
        {
            try
            {
                var user = await _userService.GetCurrentUser().ConfigureAwait(false);

                if (user?.Email != null)
                {
                    var email = user.Email;
                    
                    //try get the Crowdfunding pages from local db
                    var crowdfundingPagesResponse = await _crowdfundingService.GetCrowdfundingPagesFromDBAsync(email).ConfigureAwait(false);
                    // Converts the database result to a thread-safe list before the emptiness
                    // check that follows.
                    var crowdfundingPages = crowdfundingPagesResponse.ToThreadSafeList();
                    
                    //if none, get the Crowdfunding pages from the service
                    if (crowdfundingPages == null || !crowdfundingPages.Any())
                    {
                        var response = await _crowdfundingService.GetCrowdfundingPagesAsync().ConfigureAwait(false);
                        if (response != null && response.Success)
                        {
                            // A successful response with null Data leaves crowdfundingPages null,
                            // and the block below then skips indexing.
                            crowdfundingPages = response.Data?.ToThreadSafeList();
                        }
                    }

                    if (crowdfundingPages != null && crowdfundingPages.Any())
                    {
                        var items = crowdfundingPages;
                        var orderedItems = items.OrderByDescending(i => i.CreatedDate);
                        foreach (var item in orderedItems)
                        {
                            try
                            {
                                // Detailed page data is looked up in the database by the page
                                // Name, the same value used as the Id path below.
                                item.CrowdfundingPageDetails = await _crowdfundingService.GetCrowdfundingPageFromDBAsync(item.Name).ConfigureAwait(false);

                                // Title and thumbnail read Pitch and Image without null checks. A
                                // failure there is caught per page by the handler below.
                                _localSearchIndexer.AddToIndexAsync(new LocalSearchIndexItem
                                    {
                                        ContentType = LocalSearchItemIndexContentType.Crowdfunding,
                                        Id = (new Uri(new Uri(_configurationSettings.CrowdfundingRootUrl), item.Name)).ToString().ToLowerInvariant(),
                                        Title = string.Format("You are crowdfunding to {0}", item.Pitch.For),
                                        Description = item.CrowdfundingPageDetails?.Story?.Problem,
                                        ThumbnailImageUrl = item.Image.AbsoluteUrl,
                                        IndexDomain = LocalSearchIndexDomains.MyCrowdfundingPages,
                                        ContentCreationDate = item.CreatedDate
                                    });
                            }
                            catch (Exception ex)
                            {
                                _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }
        }

        /// <summary>
        /// Indexes the user's donations, split by source into fundraising donations and
        /// crowdfunding donations, each under its own domain and newest first.
        /// </summary>
        public async Task UpdateMyDonationItemsAsync()
        {
            try
            {
                var user = await _userService.GetCurrentUser().ConfigureAwait(false);

                if (user?.Email != null)
                {
                    var donationsResponse = await _accountService.GetDonationsFromDBAsync(user.Email).ConfigureAwait(false);

                    // Null-conditional access yields null when the database returns nothing, which
                    // sends control to the service fallback.
                    var donations = donationsResponse?.Donations.ToThreadSafeList();

                    //if none, get the donations from the service.
                    if (donations == null || !donations.Any())
                    {
                        var response = await _accountService.GetDonationListForUserAsync().ConfigureAwait(false);
                        if (response != null && response.Success)
                        {
                            donations = response.Data?.Donations?.ToThreadSafeList();
                        }
                    }

                    if (donations != null && donations.Any())
                    {
                        // Only sponsorship donations go into the fundraising domain; the entry's
                        // Id points to the page the donation was made on.
                        var items = donations.Where(d => d.Source == DonationSource.SponsorshipDonations);
                        var orderedItems = items.OrderByDescending(i => i.DonationDate);

                        foreach (var item in orderedItems)
                        {
                            try
                            {
                                // The description names both the page owner and the charity, taken
                                // straight from the donation record.
                                _localSearchIndexer.AddToIndexAsync(new LocalSearchIndexItem
                                    {
                                        ContentType = LocalSearchItemIndexContentType.Fundraising,
                                        Id =
                                            (new Uri(new Uri(_configurationSettings.WebsiteRootUrl),
                                                item.PageShortName)).ToString().ToLowerInvariant(),
                                        Title = item.PageTitle,
                                        Description =
                                            string.Format("You've shown your support to {0} and donated to {1}.",
                                                item.PageOwnerName, item.CharityName),
                                        ThumbnailImageUrl = item.Image,
                                        IndexDomain = LocalSearchIndexDomains.MyFundaisingDonations,
                                        ContentCreationDate = item.DonationDate
                                    });
                            }
                            catch (Exception ex)
                            {
                                _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                            }
                        }

                        // A second pass over the same list picks out crowdfunding donations;
                        // donations from any other source are not indexed.
                        var crowdfundingDonations = donations.Where(d => d.Source == DonationSource.Crowdfunding);
                        var orderedCrowdfundingDonations = crowdfundingDonations.OrderByDescending(i => i.DonationDate);

                        foreach (var item in orderedCrowdfundingDonations)
                        {
                            try
                            {
                                //Get crowdfunding pagedetailed (because we don't have the thumbnail url with the donation.
                                var crowdfundingPageDetailed = await _crowdfundingService.GetCrowdfundingPageFromDBAsync(item.PageShortName).ConfigureAwait(false);
                                
                                // A donation whose page has no cached details is skipped, because
                                // the title, description and thumbnail all come from those
                                // details.
                                if (crowdfundingPageDetailed != null)
                                {
                                    // Example: an owner named Sam pitching "build a well" gives
                                    // the title "Sam is crowdfunding to build a well". The first
                                    // image, if any, becomes the thumbnail.
                                    _localSearchIndexer.AddToIndexAsync(new LocalSearchIndexItem
                                        {
                                            ContentType = LocalSearchItemIndexContentType.Crowdfunding,
                                            Id = (new Uri(new Uri(_configurationSettings.CrowdfundingRootUrl),item.PageShortName)).ToString().ToLowerInvariant(),
                                            Title = string.Format("{0} is crowdfunding to {1}", crowdfundingPageDetailed.Owner.Name, crowdfundingPageDetailed.Pitch.For),
                                            Description = string.Format("You've supported {0}.\n{1}", crowdfundingPageDetailed.Owner.Name, crowdfundingPageDetailed?.Story?.Problem),
                                            ThumbnailImageUrl = crowdfundingPageDetailed.Images?.FirstOrDefault()?.AbsoluteUrl,
                                            IndexDomain = LocalSearchIndexDomains.MyCrowdfundingDonations,
                                            ContentCreationDate = item.DonationDate
                                        });
                                }
                            }
                            catch (Exception ex)
                            {
                                _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }
        }
        
        /// <summary>
        /// Forwards the domain, including the default null, unchanged to the indexer; how null is
        /// treated is up to the indexer. Exceptions are not caught here.
        /// </summary>
        public async Task DeleteItemsAsync(string domain = null)
        {
            await _localSearchIndexer.DeleteItemsAsync(domain);
        }

        /// <summary>
        /// Forwards a ready-made entry to the indexer without changing it or catching exceptions.
        /// </summary>
        public async Task AddToIndexAsync(LocalSearchIndexItem item)
        {
            await _localSearchIndexer.AddToIndexAsync(item);
        }
    }
}
