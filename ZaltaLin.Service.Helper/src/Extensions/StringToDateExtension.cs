/*
 * Two date helpers: one formats a DateTime as month/day/year with 12-hour time and an AM/PM
 * designator, the other reports whether a string parses as a date under the current culture.
 */
using System;

namespace ZaltaLin.Service.Helper.Extensions
{
    public static class StringToDateExtension
    {
        public static string CustomStringToDate(this DateTime param)
        {
            return param.ToString("MM/dd/yyyy hh:mm tt");
        }
        public static bool ValidFormatForDate(this string param)
        {
            DateTime dateValue = DateTime.Today;
            return DateTime.TryParse(param, out dateValue);
        }
    }
}
