/*
 * Filters a text column with one string matcher type, the filter text and a case-sensitivity flag,
 * which are passed together to MatchFactory. Each of the three setters rebuilds the matcher, so
 * Deserialize applies them one at a time and the last build reflects all three. The settings
 * round-trip through the matcher, searchValue and caseSensativity attributes of a ColumnHeader
 * element.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using AlphaLog.Matcher;
using AlphaLog.Matcher.Matchers;

namespace AlphaLog.UI.Filtering.ViewModels
{
    public class StringColumnHeaderVM : ColumnHeaderVM
    {
        private bool casesensative;

        private MatcherType selectedSearchType;

        public StringColumnHeaderVM(string propertyName, ObservableCollection<DataGridColumn> columns)
            : base(propertyName, columns)
        {
        }

        public bool CaseSensative
        {
            get => casesensative;

            set
            {
                SetProperty(ref casesensative, value, nameof(CaseSensative));

                UpdateMatcher();
            }
        }

        /// <summary>
        /// Like the numeric header, this returns a new list on each read, here limited to the
        /// Strings category.
        /// </summary>
        public ObservableCollection<MatcherType> SearchTypes =>
            new ObservableCollection<MatcherType>(
                typeof(MatcherType).GetEnumValues()
                    .Cast<MatcherType>()
                    .Where(item => MatcherHelpers.MatcherTypeToCategory(item) == MatcherCategory.Strings)
                    .ToList());

        public MatcherType SelectedSearchType
        {
            get => selectedSearchType;

            set
            {
                SetProperty(ref selectedSearchType, value, nameof(SelectedSearchType));

                UpdateMatcher();
            }
        }

        public override void Deserialize(XElement columnHeader)
        {
            // Any failure, such as a missing attribute or an unparsable value, is swallowed.
            // Settings assigned before the failing one stay applied, and later ones keep their
            // current values.
            try
            {
                SelectedSearchType = (MatcherType)System.Enum.Parse(typeof(MatcherType), columnHeader.Attribute("matcher").Value);
                FilteringTextBox = columnHeader.Attribute("searchValue").Value;
                CaseSensative = bool.Parse(columnHeader.Attribute("caseSensativity").Value);
            }
            catch
            {
            }
        }

        public override XElement Serialize()
        {
            return new XElement(
                "ColumnHeader",
                new XAttribute("matcher", SelectedSearchType),
                new XAttribute("searchValue", string.IsNullOrEmpty(FilteringTextBox) ? string.Empty : FilteringTextBox),
                new XAttribute("caseSensativity", CaseSensative));
        }

        protected override void UpdateMatcher()
        {
            // Null or empty text gives an AlwaysMatcher, so a cleared filter box shows all rows.
            if (string.IsNullOrEmpty(FilteringTextBox))
            {
                Matcher = new AlwaysMatcher();
                return;
            }

            Matcher = MatchFactory.Create(SelectedSearchType, FilteringTextBox, Title, CaseSensative);
        }

        protected override void Validate()
        {
            // The existing list is reused and cleared, so an entry for FilteringTextBox always
            // exists after validation and GetErrors returns an empty list rather than null.
            if (!ErrorsCollection.TryGetValue(nameof(FilteringTextBox), out List<string> errorValues))
            {
                errorValues = new List<string>();
            }
            else
            {
                errorValues.Clear();
            }

            ErrorsCollection[nameof(FilteringTextBox)] = errorValues;
            if (errorValues.Count > 0)
            {
                OnErrorsChanged(nameof(FilteringTextBox));
            }
        }
    }
}
