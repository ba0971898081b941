/*
 * Holds donation view models in a ThreadSafeList, created empty, together with their pagination
 * data.
 */
using VELDAZA.Mobile.Core.ThreadsafeCollections;

namespace VELDAZA.Mobile.Core.ViewModels.Profile
{
	public class DonationViewModelList
	{
		public DonationViewModelList ()
		{
      Donations = new ThreadSafeList<DonationItemViewModel>();
		}

    public ThreadSafeList<DonationItemViewModel> Donations { get; set; }

    public Pagination Pagination { get; set; }
	}
}
