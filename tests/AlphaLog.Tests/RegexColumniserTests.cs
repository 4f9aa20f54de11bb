/*
 * Tests the regex columniser on a temporary log file: which files it accepts, the typed rows
 * Update sends to subscribers, behaviour after Dispose, and how stored regexes round-trip through
 * XML and reach the descriptor, which gets its RegexDatabase through TestSettings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AlphaLog.Columniser;
using AlphaLog.RegexColumniser;
using AlphaLog.RegexColumniser.Model;
using AlphaLog.UI.Common;
using AlphaLog.UI.Common.Models;
using AlphaLog.UI.Common.Settings.Model;
using Xunit;

namespace AlphaLog.Tests
{
    public class RegexColumniserTests : IDisposable
    {
        /// <summary>
        /// One stored regex, App, with four named groups; each Field gives a group's data type, and
        /// the Time format ends in ,fff for milliseconds.
        /// </summary>
        private const string Settings =
            @"<RegexItems><RegexItem name=""App""><![CDATA[^(?<Time>\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2},\d{3}) (?<Level>[A-Z]+) (?<Thread>[\d.]+) (?<Message>.*)]]><Fields>
                <Field title=""Time"" dataType=""DateTime"" format=""yyyy-MM-dd HH:mm:ss,fff"" />
                <Field title=""Level"" dataType=""String"" />
                <Field title=""Thread"" dataType=""Number"" />
                <Field title=""Message"" dataType=""String"" /></Fields></RegexItem></RegexItems>";

        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own file; GetTempFileName
        /// creates it empty and Dispose deletes it.
        /// </summary>
        private readonly string _log = Path.GetTempFileName();
        private readonly RegexDatabase _database = new RegexDatabase();
        private readonly IColumnizerDescriptor _descriptor;

        public RegexColumniserTests()
        {
            _database.Initialize(XElement.Parse(Settings));
            _descriptor = new RegexDescriptor(new TestSettings(_database));
        }

        public void Dispose()
        {
            File.Delete(_log);
        }

        [Fact]
        public void CanColumnizeOnlyAFileWhoseFirstLineAStoredRegexMatches()
        {
            // The file is still empty, so there is no first line to match.
            Assert.False(_descriptor.CanColumnize(_log));
            File.WriteAllText(_log, "no time stamp here\n");
            Assert.False(_descriptor.CanColumnize(_log));
            File.WriteAllText(_log, "2026-12-01 09:15:02,120 INFO 4 started\n");
            Assert.True(_descriptor.CanColumnize(_log));
        }

        [Fact]
        public void UpdatePushesTypedRowsOfNewEntriesToEverySubscriber()
        {
            // The third line does not match the regex, so it is read as a continuation of the
            // ERROR entry.
            File.WriteAllText(_log, "2026-12-01 09:15:02,120 INFO 4 started\n2026-12-01 09:15:04,001 ERROR 12 failed\n   at Handle()\n");
            using (var columnizer = _descriptor.Create(_log))
            {
                Assert.Equal(new Dictionary<string, Type> { { "Time", typeof(DateTime) }, { "Level", typeof(string) }, { "Thread", typeof(double) }, { "Message", typeof(string) } },
                    columnizer.GetColumns());
                var first = new List<Dictionary<string, object>>();
                var second = new List<Dictionary<string, object>>();
                columnizer.Subscribe(first.Add);
                columnizer.Subscribe(second.Add);

                // The second Update runs after an append and under de-DE, where the comma is the
                // decimal separator, yet 4.5 still reads as 4.5.
                columnizer.Update();
                File.AppendAllText(_log, "2026-12-01 09:15:05,730 INFO 4.5 served\n");
                var culture = CultureInfo.CurrentCulture;
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    columnizer.Update();
                }
                finally
                {
                    CultureInfo.CurrentCulture = culture;
                }

                // The first Update gives two rows and the second only the appended entry, so
                // Update resumes where the last one stopped.
                Assert.Equal(3, first.Count);
                Assert.Equal(first, second);
                Assert.Equal(new DateTime(2026, 12, 1, 9, 15, 4, 1), first[1]["Time"]);
                Assert.Equal(12.0, first[1]["Thread"]);
                // The continuation line is appended to Message as it stands, leading spaces
                // included, with no separator added.
                Assert.Equal("failed   at Handle()", first[1]["Message"]);
                Assert.Equal("served", first[2]["Message"]);
                Assert.Equal(4.5, first[2]["Thread"]);
            }
        }

        [Fact]
        public void DisposedColumniserThrows()
        {
            File.WriteAllText(_log, "2026-12-01 09:15:02,120 INFO 4 started\n");
            var columnizer = _descriptor.Create(_log);
            columnizer.Dispose();
            Assert.Throws<ObjectDisposedException>(() => columnizer.GetColumns());
            Assert.Throws<ObjectDisposedException>(() => columnizer.Update());
        }

        [Fact]
        public void StoredRegexesRoundTripAndReachTheDescriptor()
        {
            var item = _database.GetItems().Single();
            var copy = new RegexItem(item.Serialize());
            // Serialize then the XElement constructor gives an equal item with the same field XML
            // and the date format kept.
            Assert.True(item.Equals(copy));
            Assert.Equal(item.Fields.Select(f => f.Serialize().ToString()), copy.Fields.Select(f => f.Serialize().ToString()));
            Assert.Equal("yyyy-MM-dd HH:mm:ss,fff", copy.Fields.First().Format);

            var updated = false;
            _database.Updated += (sender, e) => updated = true;
            // Store replaces the whole list, so App is gone, and raises Updated once stored.
            _database.Store(new[] { new RegexItem("Csv", @"^(?<Name>\w+);(?<Size>\d+)$", new[] { new SourceField { Title = "Size", DataType = DataType.Number } }) });
            File.WriteAllText(_log, "disk;512\n");

            Assert.True(updated);
            Assert.Equal("Csv", _database.GetItems().Single().SettingsName);
            // The same descriptor, not rebuilt, now fits the file with Csv, and the Number field
            // types Size as double.
            Assert.True(_descriptor.CanColumnize(_log));
            Assert.Equal(typeof(double), _descriptor.Create(_log).GetColumns()["Size"]);
        }
    }

    /// <summary>
    /// Returns its one object for every requested type by a plain cast, so asking for another type
    /// throws InvalidCastException.
    /// </summary>
    public class TestSettings : ISettingsManager
    {
        private readonly object _setting;

        public TestSettings(object setting)
        {
            _setting = setting;
        }

        public T GetsSetting<T>()
        {
            return (T)_setting;
        }
    }
}
