using System;

namespace AlphaLog.UI.Common.Models
{
    public static class DateTimeExtensions
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        /// <summary>
        ///     The milliseconds since 1970-01-01, in the DateTime's own kind
        /// </summary>
        public static long ToUnixTime(this DateTime dateTime)
        {
            return (dateTime.Ticks - Epoch.Ticks) / TimeSpan.TicksPerMillisecond;
        }
    }
}
