/*
 * Sharing contract: page and donation SharingDetails for a given SharingProvider, plus the
 * ShareType.
 */
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels.Contracts
{
  public interface ISharable
  {
    SharingDetails GetPageSharingDetails(SharingProvider sharingProvider);
    SharingDetails GetDonationSharingDetails(SharingProvider sharingProvider);
    ShareType GetShareType();
  }
}
