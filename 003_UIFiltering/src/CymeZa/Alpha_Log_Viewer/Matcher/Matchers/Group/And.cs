using System.Collections.Generic;
using System.Linq;

namespace AlphaLog.Matcher.Matchers.Group
{
    /// <summary>
    ///     Matches a row when every one of its matchers that applies to the row matches it
    /// </summary>
    public class And : IMatch
    {
        private readonly List<IMatch> matchers;

        public And(params IMatch[] matchers)
        {
            this.matchers = matchers.ToList();
        }

        public void Add(IMatch matcher) => matchers.Add(matcher);

        public bool CanMatch(Dictionary<string, object> columns) => matchers.Any(m => m.CanMatch(columns));

        public bool IsMatch(Dictionary<string, object> columns) => matchers.Where(m => m.CanMatch(columns)).All(m => m.IsMatch(columns));
    }
}
