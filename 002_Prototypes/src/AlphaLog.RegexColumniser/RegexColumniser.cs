/*
 * Turns a log file into rows of typed columns using one stored RegexItem. The item's fields define
 * the column names and types. Its pattern both splits the file into entries via LogParser and
 * extracts each column from the named group whose name equals the field's Title. UpdateCore reads
 * the file through the parser and pushes one dictionary per entry to the observer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlphaLog.Columniser;
using AlphaLog.RegexColumniser.Model;
using AlphaLog.RegexColumniser.Parser;
using AlphaLog.UI.Common;
using AlphaLog.UI.Common.Models;

namespace AlphaLog.RegexColumniser
{
    public class RegexColumniser : Columnizer
    {
        private readonly RegexItem _currentRegex;
        private readonly LogParser _logParser;

        public RegexColumniser(RegexItem regexItem, string filePath)
            : base(filePath)
        {
            _currentRegex = regexItem;
            // The parser gets the single Regex built here, while ColumnizeEntry reads the Regex
            // property, which builds a new one on each call.
            _logParser = new LogParser(filePath, _currentRegex.Regex);
        }

        public override string Name
        {
            get { return string.Format("Regex {0}", _currentRegex.SettingsName); }
        }

        public override Dictionary<string, Type> GetColumns()
        {
            // Refuses use after disposal; the disposed flag comes from the base class.
            if (disposed) throw new ObjectDisposedException(typeof(RegexColumniser).Name);

            var columns = new Dictionary<string, Type>();
            foreach (var field in _currentRegex.Fields)
            {
                // String maps to string, Number to double and DateTime to DateTime; any other
                // value throws, and two fields with the same Title make Add throw
                // ArgumentException.
                switch (field.DataType)
                {
                    case DataType.String:
                        columns.Add(field.Title, typeof(string));
                        break;
                    case DataType.Number:
                        columns.Add(field.Title, typeof(double));
                        break;
                    case DataType.DateTime:
                        columns.Add(field.Title, typeof(DateTime));
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            return columns;
        }

        protected override void UpdateCore(IObserver<Dictionary<string, object>> observer)
        {
            if (disposed) throw new ObjectDisposedException(typeof(RegexColumniser).Name);

            // ParseFile reads every remaining entry into a list before the first OnNext. An entry
            // that fails to columnize throws out of this loop after the earlier rows have already
            // been sent.
            foreach (var parsedEntry in _logParser.ParseFile().Select(ColumnizeEntry))
            {
                observer.OnNext(parsedEntry);
            }
        }

        private Dictionary<string, object> ColumnizeEntry(string entry)
        {
            var row = new Dictionary<string, object>();
            var match = _currentRegex.Regex.Match(entry);
            if (match.Success)
            {
                var groups = match.Groups;

                foreach (var field in _currentRegex.Fields)
                {
                    switch (field.DataType)
                    {
                        case DataType.String:
                            // A title with no group of that name yields an unsuccessful group
                            // whose Value is empty, so a String column gets "" here while the
                            // Number and DateTime parses below throw FormatException.
                            row[field.Title] = groups[field.Title].Value;
                            break;
                        case DataType.Number:
                            // Invariant culture makes "3.5" parse as 3.5 whatever the machine's
                            // decimal separator.
                            row[field.Title] = double.Parse(groups[field.Title].Value, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case DataType.DateTime:
                            // The group text must match field.Format exactly, or ParseExact throws
                            // FormatException.
                            row[field.Title] = DateTime.ParseExact(groups[field.Title].Value, field.Format,
                                System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                return row;
            }
            // Reached when the pattern finds no match anywhere in the entry text.
            throw new InvalidDataException(string.Format("The RegEx could not parse the log entry, log entry = {0}", entry));
        }
    }
}
