/*
 * A messenger message holding one of two identifiers: each constructor sets its own field and
 * marks the other as unset.
 */
using System;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages
{
    public class PopulateDiagnosticInfoMessage : MvxMessage
    {
        public long? ConsumerId { get; set; }
        public Guid UserId { get; set; }

        public PopulateDiagnosticInfoMessage(object sender, long consumerId) : base(sender)
        {
            ConsumerId = consumerId;
            // Guid.Empty marks that this message carries a consumer id rather than a user id.
            UserId = Guid.Empty;
        }
        public PopulateDiagnosticInfoMessage(object sender, Guid userId) : base(sender)
        {
            UserId = userId;
            // A null ConsumerId marks that this message carries a user id.
            ConsumerId = null;
        }
    }
}
