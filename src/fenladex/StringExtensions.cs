/*
 * String helpers.
 */
using System.Text.RegularExpressions;

namespace fenladex
{
    public static class StringExtensions
    {
        /// <summary>
        /// Puts a space before each capital that follows a lower-case letter or digit:
        /// "PaymentDeclined" gives "Payment Declined".
        /// </summary>
        public static string SplitCamelCase(this string str)
        {
            return Regex.Replace(str, "(?<=[a-z0-9])(?=[A-Z])", " ");
        }
    }
}
