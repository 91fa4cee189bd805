/*
 * Holds one moment both as Jalali year, month, day, hour and minute and as the matching Gregorian
 * DateTime, kept in step by FillDateField, which converts in whichever direction the constructor
 * asks for through DateConverter. Constructors take Jalali numbers, a Gregorian DateTime or a
 * loosely formatted string, and the fields are set only there, so an instance does not change
 * after creation. DateTime.MaxValue in the Gregorian field acts as the empty date, which formats
 * as an empty string. Formatting substitutes tokens with Jalali numbers and Persian month and
 * weekday names, and the comparison operators order by Jalali year, month and day alone.
 */
using System;
using System.Threading;

namespace Rallenor
{
    public class PersianDate
    {
        private int _dtYear;
        private int _dtMonth;
        private int _dtDay;
        private int _dtHour;
        private int _dtMinute;
        /// <summary>
        /// Gregorian counterpart of the Jalali fields; DateTime.MaxValue here marks an empty or
        /// unparsable date.
        /// </summary>
        private DateTime _dtMilaadiDate;

        /// <summary>
        /// Built from DateTime.Now on every access, so two reads can differ.
        /// </summary>
        public static PersianDate Now
        {
            get
            {
                return new PersianDate(DateTime.Now);
            }
        }
        /// <summary>
        /// The empty-date sentinel, the same MaxValue that ToString(format) checks for.
        /// </summary>
        public static DateTime DefaultDate
        {
            get
            {
                return DateTime.MaxValue;
            }
        }
        public int Year
        {
            get
            {
                return _dtYear;
            }
        }
        public int Month
        {
            get
            {
                return _dtMonth;
            }
        }
        public int Day
        {
            get
            {
                return _dtDay;
            }
        }
        public int Hour
        {
            get
            {
                return _dtHour;
            }
        }
        public int Minute
        {
            get
            {
                return _dtMinute;
            }
        }
        public DateTime MilaadiDate
        {
            get
            {
                return _dtMilaadiDate;
            }
        }

        /// <summary>
        /// Jalali parts are stored as given, then FillDateField(true) clamps the day and computes
        /// the Gregorian date; a year of 1111 or less, or a month or day below 1, yields the
        /// MaxValue empty date with the Jalali fields recomputed from it.
        /// </summary>
        public PersianDate(int iJalaliYear, int iJalaliMonth, int iJalaliDay, int iHour, int iMinute)
        {
            _dtYear = iJalaliYear;
            _dtMonth = iJalaliMonth;
            _dtDay = iJalaliDay;
            _dtHour = iHour;
            _dtMinute = iMinute;
            FillDateField(true);
        }
        public PersianDate(int iJalaliYear, int iJalaliMonth, int iJalaliDay)
        {
            _dtYear = iJalaliYear;
            _dtMonth = iJalaliMonth;
            _dtDay = iJalaliDay;
            _dtHour = 0;
            _dtMinute = 0;
            FillDateField(true);
        }
        /// <summary>
        /// Hour, Minute and the Jalali parts are all derived from this value; seconds survive only
        /// in MilaadiDate.
        /// </summary>
        public PersianDate(DateTime dtGregorianDate)
        {
            _dtMilaadiDate = dtGregorianDate;
            FillDateField(false);
        }

        public PersianDate(string date)
        {
            // A null string throws here, outside the try. A '.' separator is tried only when '/'
            // yields a single part, so "1402.5.7" still splits into three.
            string[] dt = date.Split('/');
            try
            {
                if (dt.Length <= 1)
                    dt = date.Split('.');

                // Every part must be numeric: an empty or non-numeric part throws in
                // Convert.ToInt32 and the catch turns the result into the empty date.
                int[] dtint = new int[dt.Length];
                for (int i = 0; i < dt.Length; i++)
                {
                    dtint[i] = Convert.ToInt32(dt[i]);
                }

                // Four or more parts match none of the branches below and leave every field at its
                // default. With three parts, year-first is tested before year-last, so a
                // two-character first part always reads as a year: "12/5/01" becomes 1312/5/1,
                // while "5/7/1402" falls to the second branch as month 5, day 7.
                if (dtint.Length == 3)
                {
                    if ((dtint[0] >= 1300 && dtint[0] <= 1500 || dt[0].Length == 2) && (dtint[1] >= 1 && dtint[1] <= 12 && dtint[2] >= 1 && dtint[2] <= 31))
                    {
                        // A two-character year gets the prefix "13", so "02" becomes 1302; the
                        // year is reparsed from the string rather than taken from dtint.
                        _dtYear = dt[0].Length == 2 ? Convert.ToInt32("13" + dt[0]) : Convert.ToInt32(dt[0]);
                        _dtMonth = dtint[1];
                        _dtDay = dtint[2];
                        _dtHour = 0;
                        _dtMinute = 0;
                        FillDateField(true);
                    }
                    else if ((dtint[2] >= 1300 && dtint[2] <= 1500 || dt[2].Length == 2) && (dtint[0] >= 1 && dtint[0] <= 12 && dtint[1] >= 1 && dtint[1] <= 31))
                    {
                        _dtYear = dt[2].Length == 2 ? Convert.ToInt32("13" + dt[2]) : Convert.ToInt32(dt[2]);
                        _dtMonth = dtint[0];
                        _dtDay = dtint[1];
                        _dtHour = 0;
                        _dtMinute = 0;
                        FillDateField(true);
                    }
                    else
                    {
                        // No layout fits: the Jalali fields come from the MaxValue date and
                        // FillDateField is not called, so hour and minute stay at their default 0.
                        _dtYear = new PersianDate(DateTime.MaxValue).Year;
                        _dtMonth = new PersianDate(DateTime.MaxValue).Month;
                        _dtDay = new PersianDate(DateTime.MaxValue).Day;
                        _dtMilaadiDate = DefaultDate;
                    }
                }
                else if (dtint.Length == 2)
                {
                    // Two parts mean month and day in the current Jalali year. Month-first wins
                    // when both readings fit, so "5/7" is month 5, day 7, while "3/25" and "25/3"
                    // both give month 3, day 25.
                    _dtYear = PersianDate.Now.Year;

                    if (dtint[0] >= 1 && dtint[0] <= 12 && (dtint[1] >= 1 && dtint[1] <= 31))
                    {
                        _dtMonth = dtint[0];
                        _dtDay = dtint[1];
                    }
                    else if (dtint[1] >= 1 && dtint[1] <= 12 && (dtint[0] >= 1 && dtint[0] <= 31))
                    {
                        _dtMonth = dtint[1];
                        _dtDay = dtint[0];
                    }
                    // If neither reading fits, month and day stay 0 and FillDateField takes its
                    // MaxValue path.
                    _dtHour = 0;
                    _dtMinute = 0;

                    FillDateField(true);
                }
                else if (dt.Length == 1 && dt[0] != string.Empty)
                {
                    // One number is a day in the current Jalali month and year; outside 1–31 the
                    // day stays 0, which FillDateField turns into the empty date.
                    _dtYear = PersianDate.Now.Year;
                    _dtMonth = PersianDate.Now.Month;
                    if (dtint[0] >= 1 && dtint[0] <= 31)
                    {
                        _dtDay = dtint[0];
                    }
                    _dtHour = 0;
                    _dtMinute = 0;

                    FillDateField(true);
                }
            }
            catch (Exception)
            {

                // Any exception above ends here, whether a format or overflow error from
                // Convert.ToInt32 or a failure inside FillDateField; the Gregorian date becomes
                // the empty date and the Jalali parts are derived from it.
                _dtMilaadiDate = DefaultDate;
                FillDateField(false);
            }
        }

        /// <summary>
        /// With bIsJalali true it computes the Gregorian date from the Jalali fields; otherwise,
        /// and also when the Jalali fields fail the range check, it fills the Jalali fields and the
        /// hour and minute from MilaadiDate.
        /// </summary>
        private void FillDateField(bool bIsJalali)
        {
            DateConverter date = new DateConverter();
            if (bIsJalali)
            {
                // The day is clamped before conversion: 1402/7/31 becomes 1402/7/30, and day 30 or
                // 31 of month 12 becomes 29 whenever Jleap returns anything but 1. Day 31 in
                // months 1–6 and month numbers above 12 reach DateConverter unchanged.
                if (Year > 1111 && Month > 0 && Day > 0)
                {
                    if (Month >= 7 && Month <= 12 && Day > 30)
                        _dtDay = 30;
                    if (date.Jleap(Year) != 1 && Month == 12 && Day > 29)
                        _dtDay = 29;
                    // The converter's result is passed to Convert.ToDateTime with the current UI
                    // culture's date format, so any text it returns must match that culture.
                    _dtMilaadiDate =
                        Convert.ToDateTime(date.FToGregorianDate(Year, Month, Day),
                        Thread.CurrentThread.CurrentUICulture.DateTimeFormat);
                    if (_dtHour < 0)
                        _dtHour = 0;
                    if (_dtMinute < 0)
                        _dtMinute = 0;
                    // Only the date part of the converted value is kept; Hour and Minute, with
                    // negatives raised to 0 just above, are attached and seconds are 0.
                    _dtMilaadiDate = new DateTime(MilaadiDate.Year, MilaadiDate.Month, MilaadiDate.Day, Hour,
                                                  Minute, 0);
                    return;
                }
                else
                    _dtMilaadiDate = DateTime.MaxValue;
            }
            // Reverse path: hour and minute come from MilaadiDate, and the number GregDays returns
            // feeds JalaliY, JalaliM and JalaliD to get the Jalali parts.
            _dtHour = MilaadiDate.Hour;
            _dtMinute = MilaadiDate.Minute;
            int gDay = date.GregDays(MilaadiDate.Year, MilaadiDate.Month, MilaadiDate.Day);
            _dtYear = date.JalaliY(gDay);
            _dtMonth = date.JalaliM(gDay);
            _dtDay = date.JalaliD(gDay);
        }
        /// <summary>
        /// Weekday name, two-digit day, month name, four-digit year, then hh:mm with the stored
        /// 0–23 hour.
        /// </summary>
        public override string ToString()
        {
            return ToString("dddd dd MMMM yyyy hh:mm");
        }
        /// <summary>
        /// Tokens are replaced in a fixed order, longer before shorter (yyyy before yy, MMMM before
        /// MM, dddd before dd), so a four-letter token is not consumed as two two-letter ones.
        /// Matching is case-sensitive: MM is month, mm is minute. The inserted month and weekday
        /// names are Persian text, so later Latin tokens cannot match inside them. yy is the year
        /// modulo 100 without padding, so 1405 gives "5"; MM, dd, hh, mm and ss are zero-padded to
        /// two digits.
        /// </summary>
        public string ToString(string format)
        {
            if (MilaadiDate == DateTime.MaxValue)
                return string.Empty;
            return format.Replace("yyyy", _dtYear.ToString()).Replace("yy", (_dtYear % 100).ToString()).
                Replace("MMMM", MonthString).Replace("MM", _dtMonth > 9 ? _dtMonth.ToString() : "0" + _dtMonth.ToString()).
                Replace("dddd", DayOfWeekString).Replace("dd", _dtDay > 9 ? _dtDay.ToString() : "0" + _dtDay.ToString()).
                Replace("hh", _dtHour > 9 ? _dtHour.ToString() : "0" + _dtHour.ToString()).
                Replace("mm", _dtMinute > 9 ? _dtMinute.ToString() : "0" + _dtMinute.ToString()).
                Replace("ss", _dtMilaadiDate.Second > 9 ? _dtMilaadiDate.Second.ToString() : "0" + _dtMilaadiDate.Second.ToString());
        }
        /// <summary>
        /// False puts the day first (dd/MM/yy); true, also used by the parameterless overload, puts
        /// the year first.
        /// </summary>
        public string ToShortString(bool isLefttoRight)
        {
            if (!isLefttoRight)
                return ToString("dd/MM/yy");
            return ToString("yy/MM/dd");
        }
        public string ToShortString()
        {
            return ToShortString(true);
        }
        public string ToLongString()
        {
            return ToString("dddd, dd  MMMM yyyy");
        }

        /// <summary>
        /// Persian name of Jalali months 1–12; any other month number, such as the 0 left by an
        /// unmatched string, gives an empty string.
        /// </summary>
        public string MonthString
        {
            get
            {
                switch (_dtMonth)
                {
                    case 1: return "فروردین";
                    case 2: return "اردیبهشت";
                    case 3: return "خرداد";
                    case 4: return "تیر";
                    case 5: return "مرداد";
                    case 6: return "شهریور";
                    case 7: return "مهر";
                    case 8: return "آبان";
                    case 9: return "آذر";
                    case 10: return "دی";
                    case 11: return "بهمن";
                    case 12: return "اسفند";
                    default: return "";
                }
            }
        }
        /// <summary>
        /// The weekday is read from the Gregorian date, matched by its English enum name and mapped
        /// to a Persian name.
        /// </summary>
        public string DayOfWeekString
        {
            get
            {
                DateTime d = MilaadiDate;
                switch (d.DayOfWeek.ToString())
                {
                    case "Sunday": return "یکشنبه";
                    case "Monday": return "دوشنبه";
                    case "Tuesday": return "سه شنبه";
                    case "Wednesday": return "چهارشنبه";
                    case "Thursday": return "پنجشنبه";
                    case "Friday": return "جمعه";
                    case "Saturday": return "شنبه";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Each of the four comparison operators compares Jalali year, then month, then day; hour
        /// and minute are ignored, so two times on the same day give a &lt; b false and a &lt;= b
        /// true. == is not overloaded, so it compares references, not dates.
        /// </summary>
        public static bool operator >= (PersianDate date1, PersianDate date2)
        {
            bool result = false;
            if (date1.Year > date2.Year)
                result = true;
            else if (date1.Year == date2.Year)
            {
                if (date1.Month > date2.Month)
                    result = true;
                else if (date1.Month == date2.Month)
                    result = date1.Day >= date2.Day;
                else if (date1.Month < date2.Month)
                    return false;
            }
            else if (date1.Year < date2.Year)
                return false;

            return result;
        }

        public static bool operator <= (PersianDate date1, PersianDate date2)
        {
            bool result = false;
            if (date1.Year < date2.Year)
                result = true;
            else if (date1.Year == date2.Year)
            {
                if (date1.Month < date2.Month)
                    result = true;
                else if (date1.Month == date2.Month)
                    result = date1.Day <= date2.Day;
                else if (date1.Month > date2.Month)
                    return false;
            }
            else if (date1.Year > date2.Year)
                return false;

            return result;
        }

        /// <summary>
        /// The strict operators differ from &gt;= and &lt;= only in the final day comparison.
        /// </summary>
        public static bool operator >(PersianDate date1, PersianDate date2)
        {
            bool result = false;
            if (date1.Year > date2.Year)
                result = true;
            else if (date1.Year == date2.Year)
            {
                if (date1.Month > date2.Month)
                    result = true;
                else if (date1.Month == date2.Month)
                    result = date1.Day > date2.Day;
                else if (date1.Month < date2.Month)
                    return false;
            }
            else if (date1.Year < date2.Year)
                return false;

            return result;
        }

        public static bool operator <(PersianDate date1, PersianDate date2)
        {
            bool result = false;
            if (date1.Year < date2.Year)
                result = true;
            else if (date1.Year == date2.Year)
            {
                if (date1.Month < date2.Month)
                    result = true;
                else if (date1.Month == date2.Month)
                    result = date1.Day < date2.Day;
                else if (date1.Month > date2.Month)
                    return false;
            }
            else if (date1.Year > date2.Year)
                return false;

            return result;
        }

        /// <summary>
        /// startDate goes back (Jalali day − 1) days and keeps the current time of day. endDate
        /// assumes 31 days for months 1–6, 30 for months 7–11, and 29 for month 12 unless the year
        /// is leap. On day 10 of month 8, start is 9 days back and end is 20 days ahead.
        /// </summary>
        public static void GetStartEndDateofCurrentMonth(out DateTime startDate, out DateTime endDate)
        {
            // Now here is PersianDate.Now, rebuilt on each read, so Day and Month are Jalali while
            // the offsets are applied to the Gregorian DateTime.Now.
            startDate = DateTime.Now.AddDays(-(Now.Day - 1));
            endDate = Now.Month <= 6 ? DateTime.Now.AddDays(31 - Now.Day) :
                DateTime.Now.AddDays((Now.Month == 12 && new DateConverter().Jleap(Now.Year) != 1 ? 29 : 30) - Now.Day);
        }
    }
}
