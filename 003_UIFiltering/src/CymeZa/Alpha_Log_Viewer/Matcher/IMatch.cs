using System.Collections.Generic;

namespace AlphaLog.Matcher
{
    /// <summary>
    ///     Decides whether a columnized row (column name to value) passes a filter
    /// </summary>
    public interface IMatch
    {
        /// <summary>
        ///     True when the matcher applies to the row
        /// </summary>
        bool CanMatch(Dictionary<string, object> columns);

        bool IsMatch(Dictionary<string, object> columns);
    }
}
