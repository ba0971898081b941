/*
 * Bindable fundraising update with message, video and creation date.
 */
using VELDAZA.Mobile.Core.Extensions;
using System;

using MvvmCross.Core.ViewModels;

namespace VELDAZA.Mobile.Core.Models
{
    public class FundraisingUpdate : MvxViewModel
    {
        public string Message { get; set; }
        public int Id { get; set; }

        public DateTime CreatedDate { get; set; }

        public string Video { get; set; }

        public string DisplayDate
        {
            get
            {
                // Formatted by the ToStandardJGDateString extension on each read, so it always
                // follows CreatedDate.
                return CreatedDate.ToStandardJGDateString();
            }
        }
    }
}
