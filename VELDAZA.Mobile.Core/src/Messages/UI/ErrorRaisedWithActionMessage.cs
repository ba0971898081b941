/*
 * A messenger message describing an error prompt: a title, the error text, labels for the confirm
 * and cancel choices, and an optional Report callback. Every value is set by a constructor and
 * exposed read-only afterwards, so a published message cannot be changed by subscribers.
 */
using System;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    public class ErrorRaisedWithActionMessage : MvxMessage
    {
        public string Title { get; private set; }
        public string ErrorMessage { get; private set; }
        public string OkLabel { get; private set; }
        public string CancelLabel { get; private set; }
        /// <summary>
        /// Null when the caller omits it, so it must be checked before invoking.
        /// </summary>
        public Action Report { get; private set; }

        /// <summary>
        /// The full form, where the caller supplies every piece of text.
        /// </summary>
        public ErrorRaisedWithActionMessage(object sender,
                                            string title,
                                            string errorMessage,
                                            string okLabel,
                                            string cancelLabel,
                                            Action report = null) : base(sender)
        {
            CancelLabel = cancelLabel;
            OkLabel = okLabel;
            Report = report;
            Title = title;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Uses the default title and text from Strings and passes the labels and optional callback
        /// through to the full constructor.
        /// </summary>
        public ErrorRaisedWithActionMessage(object sender, string okLabel, string cancelLabel, Action report = null) : this(sender,
                                                                                                                            Strings.DefaultErrorMessageTitle,
                                                                                                                            Strings.DefaultErrorMessageText,
                                                                                                                            okLabel,
                                                                                                                            cancelLabel,
                                                                                                                            report)
        {
        }
    }
}
