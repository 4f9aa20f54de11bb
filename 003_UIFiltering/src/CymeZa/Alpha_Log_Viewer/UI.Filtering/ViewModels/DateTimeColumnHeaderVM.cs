/*
 * Filters a date column by a from/to range, set either through the bound From/To properties or as
 * text typed into the filter box, such as "01/02/2020 - 05/02/2020". Refresh parses the text once
 * per change and sets the range properties, whose setters rebuild the matcher. UpdateMatcher then
 * combines the enabled bounds into an And of Unix-time comparisons. Parse failures are kept in
 * error and hasError, and Validate copies them into the shared error collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Xml.Linq;
using AlphaLog.Matcher;
using AlphaLog.Matcher.Matchers;
using AlphaLog.Matcher.Matchers.Group;
using AlphaLog.UI.Common.Models;

namespace AlphaLog.UI.Filtering.ViewModels
{
    public class DateTimeColumnHeaderVM : ColumnHeaderVM
    {
        /// <summary>
        /// Free-spacing pattern: From is a date with / or - separators and an optional time with
        /// optional milliseconds. Operator is whitespace followed by one of -, &gt; or &lt;, and To
        /// is an optional second date. The end is not anchored, so trailing text is ignored.
        /// </summary>
        private const string dateTimeRangeRegex = "(?x) # ignore pattern whitespace\r\n^(?n) # Captures only explicit groups\r\n(?<From>\\d{2}[/-]\\d{2}[/-]\\d{4}(\\s\\d{1,2}\\:\\d{1,2}\\:\\d{1,2}(\\.\\d{3})?)?)\r\n(?<Operator>\\s+[-><])\r\n(?<To>\\s+\\d{2}[/-]\\d{2}[/-]\\d{4}(\\s\\d{1,2}\\:\\d{1,2}\\:\\d{1,2}(\\.\\d{3})?)?)?";

        private DateTime fromDateTime;

        private bool fromIsEnabled;

        private bool hasError;

        private DateTime toDateTime;

        private bool toIsEnabled;

        private readonly Regex validate = new Regex(dateTimeRangeRegex);

        private string error = string.Empty;

        /// <summary>
        /// Last text that Refresh parsed. It stops the nested Refresh calls, made when Refresh
        /// itself sets the range properties, from parsing the same text again.
        /// </summary>
        private string previous = string.Empty;

        public DateTimeColumnHeaderVM(string propertyName, ObservableCollection<DataGridColumn> columns)
            : base(propertyName, columns)
        {
        }

        public DateTime FromDateTime
        {
            get => fromDateTime;

            set
            {
                SetProperty(ref fromDateTime, value, nameof(FromDateTime));
                UpdateMatcher();
            }
        }

        public bool FromIsEnabled
        {
            get => fromIsEnabled;

            set
            {
                SetProperty(ref fromIsEnabled, value, nameof(FromIsEnabled));
                UpdateMatcher();
            }
        }

        public DateTime ToDateTime
        {
            get => toDateTime;

            set
            {
                SetProperty(ref toDateTime, value, nameof(ToDateTime));
                UpdateMatcher();
            }
        }

        public bool ToIsEnabled
        {
            get => toIsEnabled;

            set
            {
                SetProperty(ref toIsEnabled, value, nameof(ToIsEnabled));
                UpdateMatcher();
            }
        }

        public override void Deserialize(XElement columnHeader)
        {
        }

        public override XElement Serialize()
        {
            return new XElement(
                       "ColumnHeader",
                       new XAttribute("fromDate", FromDateTime),
                       new XAttribute("fromEnabled", FromIsEnabled),
                       new XAttribute("toDate", ToDateTime),
                       new XAttribute("toEnabled", ToIsEnabled),
                       new XAttribute("searchValue", FilteringTextBox));
        }

        /// <summary>
        /// Both bounds are always built, but only the enabled ones join the And; with neither
        /// enabled, the And holds only an AlwaysMatcher, so every row passes. Times are formatted
        /// with the invariant culture so the Unix value string does not depend on the user's
        /// locale.
        /// </summary>
        protected override void UpdateMatcher()
        {
            Refresh();
            var fromMatcher = MatchFactory.Create(MatcherType.UnixTimeGreaterThanOrEqualTo, FromDateTime.ToUnixTime().ToString(System.Globalization.CultureInfo.InvariantCulture), Title);
            var toMatcher = MatchFactory.Create(MatcherType.UnixTimeLessThanOrEqualTo, ToDateTime.ToUnixTime().ToString(System.Globalization.CultureInfo.InvariantCulture), Title);

            var and = new And();
            if (!toIsEnabled && !fromIsEnabled)
            {
                and.Add(new AlwaysMatcher());
            }

            if (toIsEnabled)
            {
                and.Add(toMatcher);
            }

            if (fromIsEnabled)
            {
                and.Add(fromMatcher);
            }

            Matcher = and;
        }

        /// <summary>
        /// hadErrors is read before the list is cleared, so removing the last error still raises
        /// ErrorsChanged and the binding drops its error display.
        /// </summary>
        protected override void Validate()
        {
            Refresh();
            var hadErrors = HasErrors;
            if (!ErrorsCollection.TryGetValue(nameof(FilteringTextBox), out List<string> errorValues))
            {
                errorValues = new List<string>();
            }
            else
            {
                errorValues.Clear();
            }

            if (hasError)
            {
                errorValues.Add(error);
            }

            ErrorsCollection[nameof(FilteringTextBox)] = errorValues;
            if (hadErrors || errorValues.Count > 0)
            {
                OnErrorsChanged(nameof(FilteringTextBox));
            }
        }

        private void Refresh()
        {
            // Empty text clears any earlier message even when it equals previous and the parse
            // below is skipped.
            if (FilteringTextBox == string.Empty)
            {
                hasError = false;
                error = string.Empty;
            }

            if (FilteringTextBox != previous)
            {
                hasError = false;
                // previous is set before the properties below are assigned, because each setter
                // calls UpdateMatcher and so calls Refresh again.
                previous = FilteringTextBox;
                var match = validate.Match(FilteringTextBox);
                // The From group must also parse as a DateTime in the current culture. For
                // "01/02/2020 >" only FromIsEnabled is on and FromDateTime gets the parsed date;
                // with "<" the same date becomes ToDateTime and only the upper bound is on.
                if (match.Success && DateTime.TryParse(match.Groups["From"].Value, out _))
                {
                    var from = match.Groups["From"].Value;
                    var rangeOperator = match.Groups["Operator"].Value.Trim();
                    var to = match.Groups["To"].Value;

                    if (rangeOperator == ">")
                    {
                        FromIsEnabled = true;
                        ToIsEnabled = false;
                        FromDateTime = DateTime.Parse(from);
                    }

                    if (rangeOperator == "<")
                    {
                        FromIsEnabled = false;
                        ToIsEnabled = true;
                        ToDateTime = DateTime.Parse(from);
                    }

                    // A range needs the To group to parse: "01/01/2020 -" alone matches the
                    // pattern, because To is optional, but it sets the error instead.
                    if (rangeOperator == "-")
                    {
                        if (DateTime.TryParse(to, out var toDate))
                        {
                            FromIsEnabled = true;
                            ToIsEnabled = true;
                            FromDateTime = DateTime.Parse(from);
                            ToDateTime = toDate;
                        }
                        else
                        {
                            error = "Invalid format: must specify to date when using the - operator";
                            hasError = true;
                        }
                    }
                }
                else if (FilteringTextBox == string.Empty)
                {
                    FromIsEnabled = false;
                    ToIsEnabled = false;
                }
                else
                {
                    error = "Invalid format: dd/MM/yyyy hh:mm:ss.fff -,<,> dd/MM/yyyy hh:mm:ss.fff";
                    hasError = true;
                }
            }
        }
    }
}
