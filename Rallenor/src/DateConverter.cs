using System;
using System.Globalization;
using System.Threading;

namespace Rallenor
{
    /// <summary>
    /// تبدیل تاریخ شمسی و میلادی به یکدیگر
    /// Day numbers count days from 0001/01/01 of the Gregorian calendar. The calendar work is
    /// done by System.Globalization.PersianCalendar.
    /// </summary>
    public class DateConverter
    {
        private readonly PersianCalendar calendar = new PersianCalendar();

        /// <summary>
        /// 1 for a leap Jalali year, else 0.
        /// </summary>
        public int Jleap(int year)
        {
            return calendar.IsLeapYear(year) ? 1 : 0;
        }

        /// <summary>
        /// The Gregorian date of a Jalali date, as text in the current UI culture's format, which
        /// Convert.ToDateTime reads back with that format.
        /// </summary>
        public string FToGregorianDate(int year, int month, int day)
        {
            return calendar.ToDateTime(year, month, day, 0, 0, 0, 0)
                .ToString("yyyy-MM-dd", Thread.CurrentThread.CurrentUICulture.DateTimeFormat);
        }

        /// <summary>
        /// The day number of a Gregorian date.
        /// </summary>
        public int GregDays(int year, int month, int day)
        {
            return (int)(new DateTime(year, month, day).Ticks / TimeSpan.TicksPerDay);
        }

        public int JalaliY(int gregDays)
        {
            return calendar.GetYear(FromDays(gregDays));
        }

        public int JalaliM(int gregDays)
        {
            return calendar.GetMonth(FromDays(gregDays));
        }

        public int JalaliD(int gregDays)
        {
            return calendar.GetDayOfMonth(FromDays(gregDays));
        }

        private static DateTime FromDays(int gregDays)
        {
            return new DateTime(gregDays * TimeSpan.TicksPerDay);
        }
    }
}
