/*
 * Checks how PersianDate converts between DateTime and the Jalali calendar, and how it parses
 * typed text, formats and compares. Expected values rest on fixed dates, such as 1402/01/01 being
 * 2023-03-21, and on month 12 having 29 days in 1402 and 30 in 1403.
 */
using System;
using Rallenor;
using Xunit;

namespace Tests
{
    public class PersianDateTests
    {
        static void AssertJalali(PersianDate date, int year, int month, int day)
        {
            Assert.Equal(new[] { year, month, day }, new[] { date.Year, date.Month, date.Day });
        }

        [Fact]
        public void FromDateTimeAndThroughToPersianDate()
        {
            // 2025-03-20 is day 30 of month 12 of 1403. The time of day does not move the date,
            // and the extension method keeps the hour and minute.
            AssertJalali(new PersianDate(new DateTime(2025, 3, 20, 14, 5, 0)), 1403, 12, 30);
            var date = new DateTime(2023, 3, 21, 9, 30, 0).ToPersianDate();
            AssertJalali(date, 1402, 1, 1);
            Assert.Equal(new[] { 9, 30 }, new[] { date.Hour, date.Minute });
        }

        [Fact]
        public void FromJalaliNumbersClampsTheDay()
        {
            // MilaadiDate carries the given hour and minute.
            Assert.Equal(new DateTime(2023, 3, 21, 8, 15, 0), new PersianDate(1402, 1, 1, 8, 15).MilaadiDate);
            // Month 8 has 30 days, so day 31 is clamped to 30. Month 12 is clamped to 29 in 1402
            // but allows 30 in 1403.
            var autumn = new PersianDate(1402, 8, 31);
            AssertJalali(autumn, 1402, 8, 30);
            Assert.Equal(new DateTime(2023, 11, 21), autumn.MilaadiDate);
            AssertJalali(new PersianDate(1402, 12, 30), 1402, 12, 29);
            AssertJalali(new PersianDate(1403, 12, 30), 1403, 12, 30);
        }

        [Fact]
        public void ParsedFromTypedText()
        {
            AssertJalali(new PersianDate("1402/05/03"), 1402, 5, 3);
            // A two-digit year reads as 13xx, and dots work as separators. With a four-digit year
            // last, the order is day, month, year.
            AssertJalali(new PersianDate("02.5.7"), 1302, 5, 7);
            AssertJalali(new PersianDate("5/3/1402"), 1402, 5, 3);
            var now = PersianDate.Now;
            // Without a year the current one is used. 7/4 reads as month 7, day 4, but 20 cannot
            // be a month, so 20/4 reads as day 20 of month 4. A lone number is a day of the
            // current month.
            AssertJalali(new PersianDate("7/4"), now.Year, 7, 4);
            AssertJalali(new PersianDate("20/4"), now.Year, 4, 20);
            AssertJalali(new PersianDate("9"), now.Year, now.Month, 9);
            // Unparsable text and impossible numbers both leave DefaultDate, which prints as an
            // empty string.
            var none = new PersianDate("no date");
            Assert.Equal(PersianDate.DefaultDate, none.MilaadiDate);
            Assert.Equal("", none.ToString());
            var neither = new PersianDate("40/40/40");
            Assert.Equal(PersianDate.DefaultDate, neither.MilaadiDate);
            Assert.Equal("", neither.ToString());
        }

        [Fact]
        public void FormatsWithNames()
        {
            var date = new PersianDate(1402, 1, 1, 8, 5);
            // yy gives 2 for 1402, as in the short string. Passing false to ToShortString reverses
            // the order to day, month, year.
            Assert.Equal("1402-01-01 08:05:00 2", date.ToString("yyyy-MM-dd hh:mm:ss yy"));
            Assert.Equal("2/01/01", date.ToShortString());
            Assert.Equal("01/01/2", date.ToShortString(false));
            // The long form has a comma and two spaces before the day. The default ToString adds
            // hours and minutes without seconds.
            Assert.Equal("سه شنبه, 01  فروردین 1402", date.ToLongString());
            Assert.Equal("سه شنبه 01 فروردین 1402 08:05", date.ToString());
        }

        [Fact]
        public void ComparesByDayOnly()
        {
            // Operators compare the day only, so 08:00 and 20:00 of one day are neither greater
            // nor less than each other.
            var morning = new PersianDate(1402, 5, 3, 8, 0);
            var evening = new PersianDate(1402, 5, 3, 20, 0);
            var later = new PersianDate(1402, 6, 1);
            var earlierYear = new PersianDate(1401, 12, 29);
            Assert.True(morning >= evening && morning <= evening);
            Assert.False(morning > evening || morning < evening);
            Assert.True(later > morning && morning < later && earlierYear < morning);
            Assert.False(later <= morning || earlierYear >= morning || earlierYear > later);
        }

        [Fact]
        public void StartAndEndOfTheCurrentMonth()
        {
            // Start is today stepped back Day - 1 days, the first day of the current Jalali month.
            // End stays in that month, and the day after it does not.
            PersianDate.GetStartEndDateofCurrentMonth(out DateTime start, out DateTime end);
            var now = PersianDate.Now;
            Assert.Equal(DateTime.Today.AddDays(1 - now.Day), start.Date);
            Assert.Equal(1, new PersianDate(start).Day);
            Assert.Equal(now.Month, new PersianDate(end).Month);
            Assert.NotEqual(now.Month, new PersianDate(end.AddDays(1)).Month);
        }
    }
}
