/*
 * Filters a numeric column with one comparison, chosen from the numerical matcher types and
 * applied to the filter text through MatchFactory. Changing either the search type or the text
 * rebuilds the matcher. Serialize and Deserialize store both as attributes of a ColumnHeader
 * element.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using AlphaLog.Matcher;
using AlphaLog.Matcher.Matchers;

namespace AlphaLog.UI.Filtering.ViewModels
{
    public class NumericColumnHeaderVM : ColumnHeaderVM
    {
        private MatcherType selectedSearchType;

        public NumericColumnHeaderVM(string propertyName, ObservableCollection<DataGridColumn> columns)
            : base(propertyName, columns)
        {
        }

        /// <summary>
        /// Builds a fresh collection on each read, keeping only the enum values whose category is
        /// Numerical.
        /// </summary>
        public ObservableCollection<MatcherType> SearchTypes =>
            new ObservableCollection<MatcherType>(
                typeof(MatcherType).GetEnumValues()
                    .Cast<MatcherType>()
                    .Where(item => MatcherHelpers.MatcherTypeToCategory(item) == MatcherCategory.Numerical)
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
            // The type is restored before the text so that the matcher built by the text setter
            // uses it. A missing attribute or an unknown enum name throws out of this method.
            SelectedSearchType = (MatcherType)System.Enum.Parse(typeof(MatcherType), columnHeader.Attribute("matcher").Value);
            FilteringTextBox = columnHeader.Attribute("searchValue").Value;
        }

        public override XElement Serialize()
        {
            return new XElement(
                "ColumnHeader",
                new XAttribute("matcher", SelectedSearchType),
                new XAttribute("searchValue", string.IsNullOrEmpty(FilteringTextBox) ? string.Empty : FilteringTextBox));
        }

        protected override void UpdateMatcher()
        {
            // Empty text means no filter: an AlwaysMatcher lets every row through instead of
            // handing an empty value to the factory.
            if (FilteringTextBox == string.Empty)
            {
                Matcher = new AlwaysMatcher();
                return;
            }

            Matcher = MatchFactory.Create(selectedSearchType, FilteringTextBox, Title);
        }

        protected override void Validate()
        {
        }
    }
}
