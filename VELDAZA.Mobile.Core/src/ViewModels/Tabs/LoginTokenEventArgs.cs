/*
 * Event arguments carrying two settable strings, Token and JgWebsiteRoot.
 */
using System;
namespace VELDAZA.Mobile.Core.ViewModels.Tabs
{
    public class LoginTokenEventArgs : EventArgs
    {
        public string Token { get; set; }
        public string JgWebsiteRoot { get; set; }
    }
}
