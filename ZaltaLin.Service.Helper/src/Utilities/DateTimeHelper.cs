using System;

namespace ZaltaLin.Service.Helper.Utilities
{
    /// <summary>
    /// Date conversions between time zones.
    /// </summary>
    public static class DateTimeHelper
    {
        /// <summary>
        /// The UTC date as local time of targetTimeZoneId (timeZoneId when no target is given), in
        /// the given format.
        /// </summary>
        public static string ConvertDateTime(string format, string timeZoneId, DateTime utcDate, string targetTimeZoneId)
        {
            var zone = TimeZoneInfo.FindSystemTimeZoneById(string.IsNullOrEmpty(targetTimeZoneId) ? timeZoneId : targetTimeZoneId);
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcDate, DateTimeKind.Utc), zone).ToString(format);
        }
    }
}
