/*
 * A matcher that applies to and passes every row, even one with no columns.
 */
using System.Collections.Generic;

namespace AlphaLog.Matcher.Matchers
{
    /// <summary>
    ///     Matches every row
    /// </summary>
    public class AlwaysMatcher : IMatch
    {
        public bool CanMatch(Dictionary<string, object> columns) => true;

        public bool IsMatch(Dictionary<string, object> columns) => true;
    }
}
