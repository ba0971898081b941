using MvvmCross.Core.ViewModels;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
    /// <summary>
    /// List item for one donation to a fundraising page. It is serialized whole when the page hands
    /// its donations on, so the values shown are read from Donation when asked for.
    /// </summary>
    public class FundraisingDonationViewModel : MvxViewModel
    {
        private readonly ICurrencyService _currencyService;

        public FundraisingDonationViewModel(ICurrencyService currencyService, Donation donation)
        {
            _currencyService = currencyService;
            Donation = donation;
        }

        public Donation Donation { get; }

        public string DonorImage
        {
            get { return Donation?.ImageUrl; }
        }

        /// <summary>
        /// Empty when the amount is hidden. The donor's own currency is preferred over the page's,
        /// and gift aid above zero follows after a "+", e.g. "£10.00 + £2.50 Gift Aid".
        /// </summary>
        public string DonationAmount
        {
            get
            {
                if (Donation == null || _currencyService == null)
                    return string.Empty;

                var useLocal = Donation.DonorLocalAmount.HasValue && !string.IsNullOrEmpty(Donation.DonorLocalCurrencyCode);
                var amount = useLocal ? Donation.DonorLocalAmount : Donation.Amount;
                if (!amount.HasValue)
                    return string.Empty;

                var currencySymbol = _currencyService.GetCurrencySymbol(useLocal ? Donation.DonorLocalCurrencyCode : Donation.CurrencyCode);
                if (Donation.EstimatedTaxReclaim.HasValue && Donation.EstimatedTaxReclaim.Value > 0)
                    return $"{currencySymbol}{amount.Value:F} + {_currencyService.GetCurrencySymbol(Donation.CurrencyCode)}{Donation.EstimatedTaxReclaim.Value:F} {Strings.GiftAid}";

                return currencySymbol + amount.Value.ToString("F");
            }
        }
    }
}
