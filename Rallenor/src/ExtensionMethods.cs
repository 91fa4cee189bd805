/*
 * Extension methods for parsing strings into dates with fallbacks, flattening an exception chain
 * into one string, wrapping a DateTime in PersianDate, and testing for blank strings.
 */
using System;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using System.Data.Linq;
using System.Windows.Forms;
using System.Windows;
using Microsoft.VisualBasic.Devices;

namespace Rallenor
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Parses with the current culture and turns any parse failure into null, though a null
        /// string gives DateTime.MinValue rather than null.
        /// </summary>
        public static DateTime? ToNullableDate(this string d)
        {
            try
            {
                return Convert.ToDateTime(d);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same parse as ToNullableDate, but a failure falls back to the current local time.
        /// </summary>
        public static DateTime ToDate(this string d, DateTime? d1)
        {
            try
            {
                return Convert.ToDateTime(d);
            }
            catch
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Walks the InnerException chain from the outer exception inward, putting CRLF after each
        /// message: "A" wrapping "B" gives A, CRLF, B, CRLF, and a null exception gives "".
        /// </summary>
        public static string CompleteMessage(this Exception ex)
        {
            string result = "";
            Exception a = ex;

            while (a != null)
            {
                result = result + a.Message + "\r\n";
                a = a.InnerException;
            }

            return result;
        }

        public static PersianDate ToPersianDate(this DateTime miladydate)
        {
            return new PersianDate(miladydate);
        }

        /// <summary>
        /// Returns AlterText for null, empty or whitespace-only input; calling it on a null
        /// reference works because it is an extension method.
        /// </summary>
        public static string IfEmpty(this string TestString, string AlterText)
        {
            if (TestString.IsEmpty())
                return AlterText;
            return TestString;
        }

        public static bool IsEmpty(this string TestString)
        {
            return (TestString == null || TestString.Trim() == string.Empty);
        }
    }
}
