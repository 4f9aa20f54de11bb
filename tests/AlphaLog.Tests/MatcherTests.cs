/*
 * Tests the filter matchers that MatchFactory builds from a matcher type, the filter text and a
 * column title, how And combines them, and how matcher types fall into header categories. A row is
 * a dictionary from column title to cell.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AlphaLog.Matcher;
using AlphaLog.Matcher.Matchers;
using AlphaLog.Matcher.Matchers.Group;
using AlphaLog.UI.Common.Models;
using Xunit;

namespace AlphaLog.Tests
{
    public class MatcherTests
    {
        private static readonly Dictionary<string, object> Row = new Dictionary<string, object>
        {
            { "Message", "Request Failed" },
            { "Thread", 12.0 },
            { "Time", new DateTime(2026, 2, 1, 10, 0, 0, 250) }
        };

        private static Dictionary<string, object> Cells(string message, double thread)
        {
            return new Dictionary<string, object> { { "Message", message }, { "Thread", thread } };
        }

        [Fact]
        public void StringFiltersMatchTheCellTextWithOrWithoutCase()
        {
            Assert.True(MatchFactory.Create(MatcherType.Contains, "fail", "Message").IsMatch(Row));
            // The fourth argument true makes the test case sensitive, so lowercase fail is not
            // found in Request Failed; without it case is ignored.
            Assert.False(MatchFactory.Create(MatcherType.Contains, "fail", "Message", true).IsMatch(Row));
            Assert.True(MatchFactory.Create(MatcherType.StartsWith, "Request", "Message", true).IsMatch(Row));
            Assert.False(MatchFactory.Create(MatcherType.StartsWith, "Failed", "Message").IsMatch(Row));
            Assert.True(MatchFactory.Create(MatcherType.EndsWith, "FAILED", "Message").IsMatch(Row));
            // A number cell is tested through its text too, and the text of 12.0 contains 12.
            Assert.True(MatchFactory.Create(MatcherType.Contains, "12", "Thread").IsMatch(Row));

            var other = MatchFactory.Create(MatcherType.Contains, "x", "Level");
            Assert.True(MatchFactory.Create(MatcherType.Contains, "x", "Message").CanMatch(Row));
            // Level is not in the row, so the matcher does not apply, and IsMatch gives false
            // rather than throwing.
            Assert.False(other.CanMatch(Row));
            Assert.False(other.IsMatch(Row));
        }

        [Fact]
        public void NumericFiltersCompareTheCellAsANumber()
        {
            // Numeric matchers compare the parsed filter text with the cell as numbers: 12 equals
            // 12.0, and GreaterThan and LessThan are strict, so 12 against 12 fails both.
            Assert.True(MatchFactory.Create(MatcherType.EqualTo, "12", "Thread").IsMatch(Row));
            Assert.False(MatchFactory.Create(MatcherType.EqualTo, "12.5", "Thread").IsMatch(Row));
            Assert.True(MatchFactory.Create(MatcherType.GreaterThan, "9.5", "Thread").IsMatch(Row));
            Assert.False(MatchFactory.Create(MatcherType.GreaterThan, "12", "Thread").IsMatch(Row));
            Assert.True(MatchFactory.Create(MatcherType.LessThan, "100", "Thread").IsMatch(Row));
            Assert.False(MatchFactory.Create(MatcherType.LessThan, "12", "Thread").IsMatch(Row));
        }

        [Fact]
        public void DateTimeRangeIncludesItsBounds()
        {
            // Gives the bound as milliseconds-since-1970 text in the invariant culture, the form
            // the UnixTime matchers take.
            IMatch Bound(MatcherType type, DateTime bound) =>
                MatchFactory.Create(type, bound.ToUnixTime().ToString(CultureInfo.InvariantCulture), "Time");
            var time = (DateTime)Row["Time"];

            // Bounds equal to the cell pass, so the range is inclusive; one millisecond beyond
            // either bound fails.
            Assert.True(new And(Bound(MatcherType.UnixTimeGreaterThanOrEqualTo, time), Bound(MatcherType.UnixTimeLessThanOrEqualTo, time)).IsMatch(Row));
            Assert.False(Bound(MatcherType.UnixTimeGreaterThanOrEqualTo, time.AddMilliseconds(1)).IsMatch(Row));
            Assert.False(Bound(MatcherType.UnixTimeLessThanOrEqualTo, time.AddMilliseconds(-1)).IsMatch(Row));
            // Worked value: 20485 days from 1970-01-01 to 2026-02-01 are 1769904000 s, plus 10 h
            // gives 1769940000 s, then 250 ms more.
            Assert.Equal(1769940000250, time.ToUnixTime());
        }

        [Fact]
        public void GridFilterShowsTheRowsThatPassEveryMatcherThatApplies()
        {
            var rows = new[] { Cells("started", 4), Cells("failed", 4), Cells("failed", 7), new Dictionary<string, object> { { "Other", "x" } } };
            // Mirrors a grid filter: row i is shown when the matcher cannot apply to it or matches
            // it.
            Func<IMatch, IEnumerable<int>> shown = matcher =>
                Enumerable.Range(0, rows.Length).Where(i => !matcher.CanMatch(rows[i]) || matcher.IsMatch(rows[i]));

            var grid = new And(MatchFactory.Create(MatcherType.Contains, "fail", "Message"), new AlwaysMatcher());
            grid.Add(MatchFactory.Create(MatcherType.EqualTo, "4", "Thread"));
            // Row 0 fails Contains fail, row 2 fails Thread 4, row 1 passes both, and row 3 has
            // neither Message nor Thread, so those two matchers are skipped for it.
            Assert.Equal(new[] { 1, 3 }, shown(grid));
            Assert.Equal(new[] { 1, 2, 3 }, shown(new And(MatchFactory.Create(MatcherType.Contains, "fail", "Message"))));
            // An empty And applies to no row, since Any over no matchers is false, so every row is
            // shown.
            Assert.Equal(new[] { 0, 1, 2, 3 }, shown(new And()));
            Assert.Equal(new[] { 0, 1, 2, 3 }, shown(new AlwaysMatcher()));
        }

        [Fact]
        public void EachHeaderListsTheTypesOfItsCategory()
        {
            IEnumerable<MatcherType> TypesOf(MatcherCategory category) =>
                Enum.GetValues(typeof(MatcherType)).Cast<MatcherType>().Where(t => MatcherHelpers.MatcherTypeToCategory(t) == category).ToArray();

            // Enum.GetValues yields the values in value order, so each category's types are
            // expected in that order.
            Assert.Equal(new[] { MatcherType.Contains, MatcherType.StartsWith, MatcherType.EndsWith }, TypesOf(MatcherCategory.Strings));
            Assert.Equal(new[] { MatcherType.EqualTo, MatcherType.GreaterThan, MatcherType.LessThan }, TypesOf(MatcherCategory.Numerical));
            Assert.Equal(MatcherCategory.Strings, MatcherHelpers.MatcherTypeToCategory(default(MatcherType)));
        }
    }
}
