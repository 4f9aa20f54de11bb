using System;
using System.Collections.Generic;

namespace AlphaLog.Matcher.Matchers
{
    /// <summary>
    ///     Matches the rows whose cell in the named column passes a test
    /// </summary>
    public class ColumnMatcher : IMatch
    {
        private readonly Func<object, bool> test;

        private readonly string title;

        public ColumnMatcher(string title, Func<object, bool> test)
        {
            this.title = title;
            this.test = test;
        }

        public bool CanMatch(Dictionary<string, object> columns) => columns.ContainsKey(title);

        public bool IsMatch(Dictionary<string, object> columns) => columns.TryGetValue(title, out var cell) && test(cell);
    }
}
