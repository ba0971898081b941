/*
 * Members return void, so query changes land on the caller's UriBuilder.
 */
using System;

namespace VELDAZA.Mobile.Core.Services.Interfaces
{
  public interface IHttpQueryStringService
  {
    void AddGADonationTrackingReference(UriBuilder uriBuilder);
    void AddExitUrl(UriBuilder uriBuilder, string pageShortName);
  }
}
