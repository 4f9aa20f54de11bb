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
        private const string dateTimeRangeRegix = "(?x) # ignore pattern whitespace\r\n^(?n) # Captures only explicit groups\r\n(?<From>\\d{2}[/-]\\d{2}[/-]\\d{4}(\\s\\d{1,2}\\:\\d{1,2}\\:\\d{1,2}(\\.\\d{3})?)?)\r\n(?<Operator>\\s+[-><])\r\n(?<To>\\s+\\d{2}[/-]\\d{2}[/-]\\d{4}(\\s\\d{1,2}\\:\\d{1,2}\\:\\d{1,2}(\\.\\d{3})?)?)?";

        private DateTime fromDateTime;

        private bool fromIsEnabled;

        private bool hasErros;

        private DateTime toDateTime;

        private bool toIsEnabled;

        private readonly Regex validate = new Regex(dateTimeRangeRegix);

        private string errors = string.Empty;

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

            if (hasErros)
            {
                errorValues.Add(errors);
            }

            ErrorsCollection[nameof(FilteringTextBox)] = errorValues;
            if (hadErrors || errorValues.Count > 0)
            {
                OnErrorsChanged(nameof(FilteringTextBox));
            }
        }

        private void Refresh()
        {
            if (FilteringTextBox == string.Empty)
            {
                hasErros = false;
                errors = string.Empty;
            }

            if (FilteringTextBox != previous)
            {
                hasErros = false;
                previous = FilteringTextBox;
                var matches = validate.Match(FilteringTextBox);
                if (matches.Success && DateTime.TryParse(matches.Groups["From"].Value, out _))
                {
                    var from = matches.Groups["From"].Value;
                    var o = matches.Groups["Operator"].Value.Trim();
                    var to = matches.Groups["To"].Value;

                    if (o == ">")
                    {
                        FromIsEnabled = true;
                        ToIsEnabled = false;
                        FromDateTime = DateTime.Parse(from);
                    }

                    if (o == "<")
                    {
                        FromIsEnabled = false;
                        ToIsEnabled = true;
                        ToDateTime = DateTime.Parse(from);
                    }

                    if (o == "-")
                    {
                        if (DateTime.TryParse(to, out var t2))
                        {
                            FromIsEnabled = true;
                            ToIsEnabled = true;
                            FromDateTime = DateTime.Parse(from);
                            ToDateTime = t2;
                        }
                        else
                        {
                            errors = "Invalid format: must specify to date when using the - operator";
                            hasErros = true;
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
                    errors = "Invalid format: dd/MM/yyyy hh:mm:ss.fff -,<,> dd/MM/yyyy hh:mm:ss.fff";
                    hasErros = true;
                }
            }
        }
    }
}
