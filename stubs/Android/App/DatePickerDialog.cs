// Stand-in for Android's DatePickerDialog (part of the Android platform stand-in): no picker is
// drawn; UpdateDate sets the date it holds and its positive button ("OK") answers the listener with it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
	[Register ("android/app/DatePickerDialog")]
	public class DatePickerDialog : AlertDialog
	{
		int year, month, dayOfMonth;

		public DatePickerDialog (Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base (context)
		{
			UpdateDate (year, monthOfYear, dayOfMonth);
			buttons [DialogButtonType.Positive] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>> ("OK",
				(s, e) => callBack?.Invoke (this, new DateSetEventArgs (this.year, month, this.dayOfMonth)));
		}

		/// <summary>The date shown; the month counts from 0, as on Android.</summary>
		public void UpdateDate (int year, int month, int dayOfMonth)
		{
			this.year = year;
			this.month = month;
			this.dayOfMonth = dayOfMonth;
		}

		public class DateSetEventArgs : EventArgs
		{
			public DateSetEventArgs (int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
			public int Year { get; }
			public int MonthOfYear { get; }
			public int DayOfMonth { get; }
			public DateTime Date => new DateTime (Year, MonthOfYear + 1, DayOfMonth);
		}
	}
}
