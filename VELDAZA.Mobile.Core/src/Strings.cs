/*
 * User-facing text for the app in one static class: labels, prompts, error messages and share
 * templates. Two entries are constants; the rest are static fields that can be reassigned at run
 * time. Many entries are composite-format templates. These must go through string.Format with at
 * least one more argument than the highest placeholder index, or a FormatException is thrown.
 */
using System.Linq;

namespace VELDAZA.Mobile.Core
{
    public static class Strings
    {
        /// <summary>
        /// The compiler copies constants into each assembly that uses them, so changing these two
        /// values needs those callers rebuilt. The static fields below are read at run time
        /// instead.
        /// </summary>
        public const string DefaultLoadingMessage = "Loading details";
        public const string DefaultActivityDoneMessage = "Done!";

        public static string Cancel = "Cancel";
        public static string EmailPlaceholder = "Email address";
        public static string ForgotPassword = "Forgotten your password?";
        public static string LoginButtonTitle = "Log in";
        public static string SignUpButtonTitle = "Sign up";
        public static string ContinueButtonTitle = "Continue";
        public static string PasswordPlaceholder = "Password...";
        public static string InvalidEmailAddress = "Please enter a valid email address";
        public static string InvalidFirstName = "Please enter a value for your first name";
        public static string InvalidLastName = "Please enter a value for your last name";
        public static string ResetPasswordTitle = "Reset Password";
        public static string ResetPasswordText = "Please enter your email address and we'll send you a link to reset your password.";
        /// <summary>
        /// Takes one argument, the address the reset link was sent to, placed at the end of the
        /// sentence.
        /// </summary>
        public static string ResetLinkSent = "Password reset link sent to {0}";

        public static string Given = "Total given to date";
        
        public static string Me = "Me";

        public static string LoginWithFacebookError = "Sorry, there was an error logging in with Facebook";
        public static string Settings = "Settings";
        public static string Close = "Close";

        public static string Support_SendRequest = "Contact us";
        public static string Support_ShowHelpCenter = "Help centre";

        /// <summary>
        /// Settings_Profile and Settings_EditProfile both hold "Profile" but are separate fields,
        /// so editing one leaves the other unchanged.
        /// </summary>
        public static string Settings_Logout = "Log out";
        public static string Settings_Support = "Support";
        public static string Settings_About = "About";
        public static string Settings_Profile = "Profile";
        public static string Settings_EditProfile = "Profile";
        public static string Settings_EditDetails = "Details";
        public static string Settings_InviteFriends = "Invite your friends";
        public static string Settings_RateApp = "Rate our app";
        public static string Settings_TermsOfService = "Terms of Service";
        public static string Settings_PrivacyPolicy = "Privacy Policy";

        public static string EditProfile_EditAddress = "Edit my address";

        public static string Edit_Profile_Details = "Your details";
        public static string Edit_Profile_ProfilePicture = "Profile picture";
        public static string Edit_Profile_Address = "Address";
        public static string Edit_Profile_Password = "Password";
        public static string Edit_Profile_Change_Password = "Change password";

        public static string Edit_Profile_FirstName= "First name";
        public static string Edit_Profile_LastName = "Last name";
        public static string Edit_Profile_Email = "Email Address";
        public static string Edit_Profile_Edit_Email = "Edit email address";

        public static string Edit_Profile_Address1 = "Address 1";
        public static string Edit_Profile_Address2 = "Address 2";
        public static string Edit_Profile_Town = "Town";
        public static string Edit_Profile_PostCode = "Postcode";
        public static string Edit_Profile_County = "County";
        public static string Edit_Profile_Country = "Country";

        public static string PostCode_Lookup_SectionName = "Find your address";

        public static string Change_Password_Old_Password = "Old password";
        public static string Change_Password_New_Password = "New password";
        public static string Change_Password_Retype_New_Password = "Retype password";

        /// <summary>
        /// Change_Password_Title and Change_password_Error_Title hold the same text, but their
        /// names differ in letter case, so a reference must use the exact identifier.
        /// </summary>
        public static string Change_Password_Title = "Change your password";

        public static string Change_password_Error_Title = "Change your password";
        public static string Change_Password_Error_Different_NewPasswords = "Your passwords don't match. Please try again";
        /// <summary>
        /// The text quotes a six-character minimum, so changing the required password length also
        /// means updating this message.
        /// </summary>
        public static string Change_Password_Error_Incorrect_NewPassword = "Your password must contain at least 6 characters. Please try again";
        public static string Change_Password_Error_Incorrect_OldPassword = "Your old password wasn't correct.. Please try again";

        public static string ContactUs_Explanation = "Thanks for reporting an error. Please check your email address before sending a contact request.";
        /// <summary>
        /// Prefilled contact-form body. The blank lines and the trailing newline leave room for the
        /// user to type after the last sentence.
        /// </summary>
        public static string ContactUs_FacebookError_DefaultText = "I am having problems logging in with Facebook. \n\n\nThe email(s) I use to access this account are… \n";

        public static string CharityProfileError = "Sorry, there was an error retrieving charity details";
        public static string FetchCharityProfile = "Getting charity details";

        public static string Donate = "Donate";
        public static string Share = "Share";
        public static string Fundraise = "Fundraise";
        public static string GiftAid = "Gift Aid";

        public static string DefaultErrorMessageTitle = "Oops";
        public static string DefaultErrorMessageText = "Looks like something went wrong. Please check your connection or try again later.";

        /// <summary>
        /// This text uses a typographic apostrophe (’), as do several share templates below, so a
        /// search for a plain apostrophe will not find them.
        /// </summary>
        public static string Support_SendRequest_Successful = "Thanks! We’ll be in touch soon to fix this issue for you.";

        public static string NoNetworkMessage = "No internet connection";

        public static string EmptyFeedHeading = "Find your friends or search for a cause to support";

        public static string EmptyFeedConnectWithFacebookHeading = "BraneNo is better with friends";

        public static string FundraisingPageClosed = "This Page is closed";
        /// <summary>
        /// With no event date the single sentence above is used. The event-date text comes in two
        /// parts, and SecondPart starts with its own full stop, so it reads correctly placed
        /// straight after FirstPart and a duration.
        /// </summary>
        public static string FundraisingPageClosedPopupTextWithNoEventDate = "You can reopen this Page by extending the closing date:";
        public static string FundraisingPageClosedPopupTextWithEventDateFirstPart = "Your event takes place in"; 
		public static string FundraisingPageClosedPopupTextWithEventDateSecondPart = ". How long after the event would you like to keep your Page open?"; 
		/// <summary>
		/// The week and month button titles put "\n" before {0}, so the formatted argument appears
		/// on a second line of the button.
		/// </summary>
		public static string ExtendFundraisingPageByAWeekButtonTitle = "1 week \n {0}"; 
		public static string ExtendFundraisingPageByAMonthButtonTitle = "1 month \n {0}"; 
		public static string ExtendFundraisingPageByASpecificDateButtonTitle = "Choose a date"; 
		/// <summary>
		/// Singular and plural unit words, plus "and", for building durations such as "1 month and
		/// 3 days". The form is chosen by count where the duration is built.
		/// </summary>
		public static string yearSingular = "year";
		public static string yearPlural = "years";
		public static string monthSingular = "month";
		public static string monthPlural = "months";
		public static string daySingular = "day";
		public static string dayPlural ="days";
        public static string and = "and";

        public static string subscribeNotificationTextFirstParagraph = "Get the latest news from the people and the causes you care about";
        public static string subscribeNotificationTextSecondParagraph = "We will let you know when your friends and favourite charities post updates";
        /// <summary>
        /// One argument, placed on a new line after the fixed phrase.
        /// </summary>
        public static string subscribeUpdateNotificationText = "Never miss an update from\n{0}";
        public static string ShareTitle = "Share";
        public static string SharingCharity = "Where would you like to share this?";
        public static string SharingFundraingPage = "Where would you like to share this story?";
        /// <summary>
        /// Charity share templates take the charity name as {0}. The Facebook, Messenger and
        /// Twitter texts take a second text as {1}. In the message, email and WhatsApp texts, {1}
        /// comes last; in the email body it is the href of the Donate now link.
        /// </summary>
        public static string SharingCharityPageTitle = "Support {0} on BraneNo";
        public static string SharingCharityFacebookContent = "I support {0} who {1}";
        public static string SharingCharityFacebookMessengerContent = "I support {0} who {1}";
        public static string SharingCharityTwitterContent = "I support {0}, who {1}. Check out their @braneno profile";
        public static string SharingCharityMessageContent = "Check out {0}'s BraneNo Page. Let’s help them raise more! {1}";
        /// <summary>
        /// Email bodies are HTML markup and the values inserted are not escaped here, so a name
        /// containing &lt; or &amp; goes into the markup as it is.
        /// </summary>
        public static string SharingCharityEmailContent = "<Html><Body>Hi, </br></br>Check out {0}'s BraneNo Page. Let’s help them raise more! </br></br><a href=\"{1}\">Donate now</a> </br></br></Body></Html>";
        public static string SharingCharityWhatsappContent = "Check out {0}'s BraneNo Page. Let’s help them raise more! {1}";
        public static string SharingOwnFundraisingPageTitle = "Donate to my BraneNo page";
        public static string SharingSupportedFundraisingPageTitle = "Donate to {0}’s BraneNo page";
        /// <summary>
        /// Takes two arguments. The page-summary default on the next line is a plain string with no
        /// placeholders.
        /// </summary>
        public static string SharingOwnedFundraisingPageTwitterContent = "{0} for {1}. Please #sponsorme on @BraneNo & RT. Thanks!";
        public static string SharingOwnedFundraisingPagePageSummaryDefaultTwitterContent = "I am #fundraising";
        /// <summary>
        /// {0} appears twice, so a single argument fills both positions; {1} is the second
        /// argument.
        /// </summary>
        public static string SharingSupportedFundraisingPageTwitterContent = "My amazing friend {0} is #fundraising for {1}. Donate to {0}’s @BraneNo page";
        public static string SharingOwnedFundraisingPageMessageContent = "Check out my BraneNo Page for {0}. Help me raise more! {1}";
        public static string SharingSupportedFundraisingPageMessageContent = "Check out this BraneNo Page. Let’s help them raise more! {0}";
        /// <summary>
        /// The owned and supported email bodies each take a single argument, the href as {0}.
        /// </summary>
        public static string SharingOwnedFundraisingPageEmailContent = "<Html><Body>Hi, </br></br>Check out my BraneNo Page. Can you help me raise even more? </br></br><a href=\"{0}\">Donate now</a> </br></br></Body></Html>";
        public static string SharingSupportedFundraisingPageEmailContent = "<Html><Body>Hi, </br></br>Check out this BraneNo Page. Thought I’d share it and help them raise more… </br></br><a href=\"{0}\">Donate now</a> </br></br></Body></Html>";
        public static string SharingOwnedFundraisingPageWhatsappContent = "Check out my BraneNo Page for {0}. Help me raise more! {1}";
        public static string SharingSupportedFundraisingPageWhatsappContent = "Check out this BraneNo Page. Let’s help them raise more! {0}";
        public static string TakePhoto = "Take photo";
        public static string RemovePhoto = "Remove photo";
        public static string ChooseExistingPhoto = "Choose existing photo";
        public static string Saving_Changes = "Saving changes";

        /// <summary>
        /// Takes three arguments: {0} and {1} fill the sentence and {2} becomes the href of the
        /// donate link.
        /// </summary>
        public static string SharingCampaignsPageEmailContent = "<Html><Body>Hi, </br></br>Join me in supporting the {0} by {1} on braneno</br></br><a href=\"{2}\">Donate now</a> </br></br></Body></Html>";

        public static string SharingOwnedCrowdfundingPageTitle = "Donate to my Crowdfunding page";

        /// <summary>
        /// The crowdfunding titles take two arguments. The supporter email, WhatsApp and SMS texts
        /// take four, with {3} on its own paragraph.
        /// </summary>
        public static string SharingSupporterCrowdfundingPageTitle = "Help raise {0} to {1}";

        public static string SharingSupporterCrowdfundingPageFacebookContent = "We're raising money to {0}. Support this BraneNo Crowdfunding page";

        public static string SharingSupporterCrowdfundingPageEmailTitle = "Donate to {0}'s Crowdfunding Page to {1}";

        public static string SharingOwnCrowdfundingPageEmailTitle = "Please donate to my Crowdfunding Page";

        public static string SharingSupporterCrowdfundingPageEmailContent = "Hello\n\nCan you help {0} raise {1} to {2}? Please donate to their BraneNo Crowdfunding Page:\n\n{3}\n\nThanks for your support\n\n";
        public static string SharingOwnCrowdfundingPageEmailContent = "Hello\n\n{0}. Please donate to my BraneNo Crowdfunding Page and help make it happen:\n\n{1}\n\nThanks for your support\n\n";
        /// <summary>
        /// The footer has no placeholders and ends in a blank line, so it can follow the formatted
        /// email content directly.
        /// </summary>
        public static string SharingCrowdfundingPageEmailContentFooter = "PS. With BraneNo Crowdfunding anyone can raise money to fund their own project - anything from setting up a foodbank, to buying a wheelchair for a relative or even saving a local football club. Want to raise money to make good things happen? Start your Crowdfunding Page today.\n\n";

        public static string SharingOwnCrowdfundingPageDefaultContent = "We're raising {0} to {1}";
        public static string SharingOwnCrowdfundingPageTwitterContent = "Help me raise {0} to {1}. Please #donate on @braneno and RT. Thanks!";

        /// <summary>
        /// This template uses {1}, {2} and {3} but not {0}. It therefore still needs four
        /// arguments, and string.Format accepts the first one without using it.
        /// </summary>
        public static string SharingSupporterCrowdfundingPageTwitterContent = "Can you help raise {1} to {2}? Please donate to their @braneno page:\n\n{3}\n\n";

        /// <summary>
        /// The own-page WhatsApp and SMS texts are identical. Each takes {0} at the start and {1}
        /// on its own paragraph.
        /// </summary>
        public static string SharingOwnCrowdfundingPageWhatsAppContent = "{0}. Please donate to my BraneNo Crowdfunding Page and help make it happen:\n\n{1}\n\nThanks for your support";
        public static string SharingSupporterCrowdfundingPageWhatsAppContent = "Can you help {0} raise {1} to {2}? Please donate to their BraneNo Crowdfunding Page:\n\n{3}\n\nThanks for your support";

        public static string SharingOwnCrowdfundingPageSmsContent = "{0}. Please donate to my BraneNo Crowdfunding Page and help make it happen:\n\n{1}\n\nThanks for your support";
        public static string SharingSupporterCrowdfundingPageSmsContent = "Can you help {0} raise {1} to {2}? Please donate to their BraneNo Crowdfunding Page:\n\n{3}\n\nThanks for your support";

        /// <summary>
        /// Post-donation charity templates all use {0}. The title takes only {0}, while the
        /// Facebook, Messenger, Twitter and WhatsApp texts also take {1}.
        /// </summary>
        public static string SharingCharityPageDonationTitle = "Donate to {0} on BraneNo";
        public static string SharingCharityPageDonationFacebookContent = "I've just donated to {0} to {1}";
        public static string SharingCharityPageDonationFacebookMessengerContent = "I've just donated to {0} to {1}";
        public static string SharingCharityPageDonationTwitterContent = "I #JustGave to {0} on @BraneNo because {1}";
        public static string SharingCharityPageDonationWhatsappContent = "I've just donated to {0} on BraneNo. Let’s help them raise more {1}";

        /// <summary>
        /// Three arguments, used in order as {0}, {1} and {2}. {0} and {1} are separate arguments,
        /// so the same name must be passed twice for it to appear in both places.
        /// </summary>
        public static string SharingFundraisingPageDonationTitle = "I've just donated to {0}'s page on BraneNo. {1} is fundraising for {2}.";
        public static string SharingFundraisingPageDonationTwitterContent = "I've #justsponsored {0}, who's fundraising for {1} on @BraneNo.";
        public static string SharingFundraisingPageDonationWhatsappContent = "Check out {0}’s BraneNo Page I just donated to. Let’s help them raise more! {1}";

        public static string SharingCrowdfundingPageDonationTitle = "Help raise {0} to {1}";
        /// <summary>
        /// Takes one argument, placed at the very end.
        /// </summary>
        public static string SharingCrowdfundingPageDonationWhatsAppContent = "I just donated to this Crowdfunding Page on BraneNo. Here’s the link if you’d like to help them raise more. It’s inspiring stuff! {0}";

        public static string SharingCampaignPageDonationTitle = "I've just donated to {0} on BraneNo";
        public static string SharingCampaignPageDonationTwitterContent = "I #justgave to {0} by {1} on BraneNo. Help them raise more";
        public static string SharingCampaignPageDonationWhatsappContent = "I’ve just donated to {0}’s Campaign Page on BraneNo. Let’s help them raise more! {1}";

        /// <summary>
        /// Holds the same text as EmptyFeedConnectWithFacebookHeading, but as a separate field, so
        /// editing one leaves the other unchanged.
        /// </summary>
        public static string ConnectWithFacebookHeading = "BraneNo is better with friends";
        /// <summary>
        /// The "\n" splits the subheading across two lines.
        /// </summary>
        public static string ConnectWithFacebookSubheading = "Find out what your friends\nare doing on BraneNo";

        /// <summary>
        /// Both permission texts are full sentences with no placeholders; the first ends with a
        /// trailing space.
        /// </summary>
        public static string PushNotificationPermissionDenied = "Notifications are currently switched off in your phone’s Settings. Want to turn on notifications from BraneNo? ";
        public static string PushNotificationPermissionDeniediOS7 = "Notifications are currently switched off in your phone’s Settings. Go to Settings, find the BraneNo app and turn on notifications.";
    }
}
