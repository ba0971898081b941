/*
 * Handles an incoming deep link URI tagged by its source, which defaults to Url, and reports
 * through a bool whether it was handled.
 */
using System;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Extensions;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Domain;
using VELDAZA.Mobile.Core.Models.Responses;

namespace VELDAZA.Mobile.Core.Services
{
    public interface IDeepLinkService
    {
        Task<bool> HandleDeepLinkAsync(Uri uri,
            DeepLinkSource source = DeepLinkSource.Url);
    }
}
