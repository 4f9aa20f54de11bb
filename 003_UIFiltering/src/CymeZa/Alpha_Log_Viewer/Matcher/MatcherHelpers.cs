/*
 * Maps each MatcherType to the category that MatchFactory uses to pick parsing and comparison. Any
 * other value, such as an integer cast to MatcherType, throws ArgumentOutOfRangeException.
 */
using System;

namespace AlphaLog.Matcher
{
    public static class MatcherHelpers
    {
        public static MatcherCategory MatcherTypeToCategory(MatcherType type)
        {
            switch (type)
            {
                case MatcherType.Contains:
                case MatcherType.StartsWith:
                case MatcherType.EndsWith:
                    return MatcherCategory.Strings;
                case MatcherType.EqualTo:
                case MatcherType.GreaterThan:
                case MatcherType.LessThan:
                    return MatcherCategory.Numerical;
                case MatcherType.UnixTimeGreaterThanOrEqualTo:
                case MatcherType.UnixTimeLessThanOrEqualTo:
                    return MatcherCategory.UnixTime;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }
    }
}
