/*
 * Immutable outcome of a Facebook app invite, either success, cancellation or failure, with error
 * text supplied by the caller at construction.
 */
using System;

namespace VELDAZA.Mobile.Core.Models
{
    public class FacebookAppInviteResult
    {
        public enum FacebookAppInviteResultType
        {
            Success,
            Cancelled,
            Failed
        }

        public FacebookAppInviteResultType Type { get; private set; }

        public string ErrorDescription { get; private set; }

        public FacebookAppInviteResult(FacebookAppInviteResultType type, string errorDescription)
        {
            Type = type;
            ErrorDescription = errorDescription;
        }
    }
}
