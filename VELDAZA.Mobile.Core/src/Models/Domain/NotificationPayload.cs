/*
 * Carries the fields of a received push notification and sorts it into one push notification type.
 * Most fields are fixed at construction; short names and flags are tested in a fixed priority
 * order, so a payload matching several kinds is reported as the first match.
 */
namespace VELDAZA.Mobile.Core.Models.Domain
{
    public class NotificationPayload
    {
        public NotificationPayload(int donationId,
            string pageShortName, string message,
            string crowdFundingPageShortName,
            string charityShortName,
            string campaignShortName,
            string messageHeading,
            bool showOwnFundraisingPage,
            bool showOwnCrowdfundingPage,
            bool isMixPanelNotification)
        {
            DonationId = donationId;
            PageShortName = pageShortName;
            Message = message;
            CrowdfundingPageShortName = crowdFundingPageShortName;
            CampaignShortName = campaignShortName;
            CharityShortName = charityShortName;
            MessageHeading = messageHeading;
            ShowOwnFundraisingPage = showOwnFundraisingPage;
            ShowOwnCrowdfundingPage = showOwnCrowdfundingPage;
            IsMixPanelNotification = isMixPanelNotification;
        }

        public int DonationId { get; private set; }

        public string PageShortName { get; private set; }

        public string Message { get; private set; }

        public string CrowdfundingPageShortName { get; private set; }

        /// <summary>
        /// Has a public setter, unlike the other short names, and plays no part in choosing the
        /// notification type.
        /// </summary>
        public string CharityShortName { get; set; }

        public string CampaignShortName { get; private set; }

        public string MessageHeading { get; private set; }

        public bool ShowOwnFundraisingPage { get; private set; }

        public bool ShowOwnCrowdfundingPage { get; private set; }

        /// <summary>
        /// Not a constructor argument; set afterwards if at all, like NotificationId.
        /// </summary>
        public string CorrelationReference { get; set; }

        public int NotificationId { get; set; }

        public bool IsMixPanelNotification { get; set; }

        /// <summary>
        /// Order matters: donation checks come first because a donation payload also has a page
        /// short name, and fundraising wins over crowdfunding when both are set. E.g. DonationId 5
        /// with PageShortName "abc" gives FundraisingDonation; DonationId 0 gives Fundraising.
        /// </summary>
        public PushNotificationType PushNotificationType
        {
            get
            {
                if (IsFundraisingDonationNotification())
                    return PushNotificationType.FundraisingDonation;
                if (IsCrowdfundingDonationNotification())
                    return PushNotificationType.CrowdfundingDonation;
                if (IsFundraisingPageNotification())
                    return PushNotificationType.Fundraising;
                if (IsCrowdfundingPageNotification())
                    return PushNotificationType.Crowdfunding;
                if (IsCampaignNotification())
                    return PushNotificationType.Campaign;
                if (IsDisplayOwnFundraisingPageNotification())
                    return PushNotificationType.OwnFundraising;
                if (IsDisplayOwnCrowdfundingPageNotification())
                    return PushNotificationType.OwnCrowdfunding;

                return PushNotificationType.Unknown;
            }
        }

        public bool IsFundraisingDonationNotification()
        {
            // Zero means no donation, so a donation id of 0 never counts as a donation
            // notification.
            return DonationId != default(int) && IsFundraisingPageNotification();
        }

        public bool IsCrowdfundingDonationNotification()
        {
            return DonationId != default(int) && IsCrowdfundingPageNotification();
        }

        public bool IsFundraisingPageNotification()
        {
            // Null, empty or whitespace-only short names count as absent.
            return !string.IsNullOrWhiteSpace(PageShortName);
        }

        public bool IsCampaignNotification()
        {
            return !string.IsNullOrWhiteSpace(CampaignShortName);
        }

        public bool IsCrowdfundingPageNotification()
        {
            return !string.IsNullOrWhiteSpace(CrowdfundingPageShortName);
        }

        /// <summary>
        /// Decides the type only when no page, crowdfunding or campaign short name is present,
        /// since those are checked first.
        /// </summary>
        public bool IsDisplayOwnFundraisingPageNotification()
        {
            return ShowOwnFundraisingPage;
        }

        public bool IsDisplayOwnCrowdfundingPageNotification()
        {
            return ShowOwnCrowdfundingPage;
        }
    }
}
