/*
 * Messenger payload carrying one analytics event and its string properties; the constructor starts
 * with an empty thread-safe dictionary so publishers can add properties right away.
 */
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Plugins.Messenger;
using System.Collections.Generic;
using VELDAZA.Mobile.Core.ThreadsafeCollections;

namespace VELDAZA.Mobile.Core.Messages
{
    public class AnalyticsEventMessage : MvxMessage
    {
        public AnalyticsEventMessage(object sender, AnalyticsEvent eventType) : base(sender)
        {
            EventProperties = new ThreadSafeDictionary<string, string>();
            Event = eventType;
        }

        public AnalyticsEvent Event { get; set; }

        public IDictionary<string, string> EventProperties { get; set; }
    }
}
