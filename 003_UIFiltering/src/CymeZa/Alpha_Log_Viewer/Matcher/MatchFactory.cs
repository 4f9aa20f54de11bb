/*
 * Builds a ColumnMatcher for one filter. MatcherHelpers picks the category of the matcher type,
 * the filter value is parsed once for that category, and a closure then tests the cell of the
 * named column in each row. String tests compare text under the chosen comparison. Numerical and
 * Unix time tests reduce the cell to a CompareTo sign, and the second IsMatch turns that sign into
 * a result according to the matcher type.
 */
using System;
using System.Globalization;
using AlphaLog.Matcher.Matchers;
using AlphaLog.UI.Common.Models;

namespace AlphaLog.Matcher
{
    public static class MatchFactory
    {
        /// <summary>
        ///     Creates the matcher of the given type that compares the column named title with value
        /// </summary>
        public static IMatch Create(MatcherType type, string value, string title, bool caseSensitive = false)
        {
            // Case is ignored unless asked for. Both modes are ordinal, so the current culture
            // never affects the result.
            var comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            switch (MatcherHelpers.MatcherTypeToCategory(type))
            {
                case MatcherCategory.Strings:
                    return new ColumnMatcher(title, cell => IsMatch(type, Convert.ToString(cell, CultureInfo.InvariantCulture), value, comparison));
                case MatcherCategory.Numerical:
                    // A value that is not a number throws here, when the filter is created, and
                    // not later for each row; the invariant culture reads "1.5" the same in every
                    // locale.
                    var number = double.Parse(value, CultureInfo.InvariantCulture);
                    // The sign is the cell compared with the filter value. For example, cell 7
                    // against value 5 gives a positive sign, which GreaterThan accepts.
                    return new ColumnMatcher(title, cell => IsMatch(type, Convert.ToDouble(cell, CultureInfo.InvariantCulture).CompareTo(number)));
                default:
                    var time = long.Parse(value, CultureInfo.InvariantCulture);
                    // A cell that is not a DateTime throws InvalidCastException when a row is
                    // tested. The value is compared as milliseconds from ToUnixTime.
                    return new ColumnMatcher(title, cell => IsMatch(type, ((DateTime)cell).ToUnixTime().CompareTo(time)));
            }
        }

        private static bool IsMatch(MatcherType type, string text, string value, StringComparison comparison)
        {
            switch (type)
            {
                case MatcherType.StartsWith:
                    return text.StartsWith(value, comparison);
                case MatcherType.EndsWith:
                    return text.EndsWith(value, comparison);
                default:
                    // Contains lands here; an empty filter value gives index 0, so every row
                    // matches.
                    return text.IndexOf(value, comparison) >= 0;
            }
        }

        private static bool IsMatch(MatcherType type, int comparison)
        {
            switch (type)
            {
                case MatcherType.GreaterThan:
                    return comparison > 0;
                case MatcherType.LessThan:
                    return comparison < 0;
                case MatcherType.UnixTimeGreaterThanOrEqualTo:
                    return comparison >= 0;
                case MatcherType.UnixTimeLessThanOrEqualTo:
                    return comparison <= 0;
                default:
                    // EqualTo lands here and needs exact double equality.
                    return comparison == 0;
            }
        }
    }
}
