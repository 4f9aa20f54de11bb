/*
 * Carries a column's newly built matcher with the text that identifies it; ColumnHeaderVM passes
 * the column Title as SearchText.
 */
using System;
using AlphaLog.Matcher;

namespace AlphaLog.UI.Filtering.ViewModels
{
    public class MatcherUpdatedEventArgs : EventArgs
    {
        public MatcherUpdatedEventArgs(string searchText, IMatch matcher)
        {
            SearchText = searchText;
            Matcher = matcher;
        }

        public IMatch Matcher { get; private set; }

        public string SearchText { get; private set; }
    }
}
