/*
 * Reads the current time through a replaceable static delegate, which derived types can swap for a
 * fixed clock; Now invokes it on every read.
 */
using System;

namespace VELDAZA.Mobile.Core.Helpers
{
    public class SystemDate
    {
        protected static Func<DateTime> DateTimeFunction = ()=>DateTime.Now;

        public SystemDate()
        {
        }

        public static DateTime Now
        {
            get { return DateTimeFunction.Invoke(); }
        }
    }
}
