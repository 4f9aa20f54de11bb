using System.Text.RegularExpressions;

namespace AlphaLog.RegexColumniser.Parser
{
    /// <summary>
    /// The timestamp needs two-digit time parts and three fractional digits after a comma or dot.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        ///     Regex to find lines starting with a date and time stamp.
        /// </summary>
        public static readonly Regex StartOfLogEntryRegex =
            new Regex(@"^\d{2,4}[-\\/]\d{2}[-\\/]\d{2,4}\s+\d{2}\:\d{2}\:\d{2}[\,\.]\d{3}");
    }
}
