/*
 * Provides the shared filter state for one grid column header: text typed into the header's filter
 * box is turned by each subclass into an IMatch. Every new matcher is announced through
 * MatcherUpdatedEvent together with the column Title. Setting FilteringTextBox runs UpdateMatcher
 * and then Validate, so subclasses see the already stored text in both steps. Validation results
 * live in ErrorsCollection, keyed by property name, and reach the binding through
 * INotifyDataErrorInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using AlphaLog.Matcher;
using AlphaLog.Matcher.Matchers;
using AlphaLog.UI.Common.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;

namespace AlphaLog.UI.Filtering.ViewModels
{
    public abstract class ColumnHeaderVM : BindableBase, INotifyDataErrorInfo
    {
        private IMatch matcher;

        private string filteringTextBox = string.Empty;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public event EventHandler<MatcherUpdatedEventArgs> MatcherUpdatedEvent;

        protected readonly Dictionary<string, List<string>> ErrorsCollection = new Dictionary<string, List<string>>();

        /// <summary>
        /// Title is assigned before Matcher so that the event raised for the initial AlwaysMatcher
        /// already carries the column name. No handler can be attached yet, so that first event
        /// reaches no one.
        /// </summary>
        public ColumnHeaderVM(string propertyName, ObservableCollection<DataGridColumn> columns)
        {
            ShowHideColumnCommand = new DelegateCommand<string>(ShowHideColumn);
            Title = propertyName;
            Columns = columns;
            Matcher = new AlwaysMatcher();
        }

        public ObservableCollection<DataGridColumn> Columns { get; set; }

        public DataType DataType { get; set; }

        public string FilteringTextBox
        {
            get => filteringTextBox;

            set
            {
                SetProperty(ref filteringTextBox, value, nameof(FilteringTextBox));
                UpdateMatcher();
                Validate();
            }
        }

        /// <summary>
        /// True as soon as any property has a non-empty error list; empty lists left behind by a
        /// cleared validation count as no error.
        /// </summary>
        public bool HasErrors => ErrorsCollection.Values.FirstOrDefault(l => l.Count > 0) != null;

        public IMatch Matcher
        {
            get => matcher;
            protected set
            {
                SetProperty(ref matcher, value, nameof(Matcher));
                OnMatcherUpdatedEvent(new MatcherUpdatedEventArgs(Title, matcher));
            }
        }

        public ICommand ShowHideColumnCommand { get; protected set; }

        public string Title { get; set; }

        /// <summary>
        /// Returns null for a null name and also for a property that was never validated, because
        /// TryGetValue leaves errors at its default.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == null)
            {
                return null;
            }

            ErrorsCollection.TryGetValue(propertyName, out List<string> errors);
            return errors;
        }

        public void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        public abstract void Deserialize(XElement columnHeader);

        public abstract XElement Serialize();

        protected virtual void OnMatcherUpdatedEvent(MatcherUpdatedEventArgs e)
        {
            MatcherUpdatedEvent?.Invoke(this, e);
        }

        protected abstract void UpdateMatcher();

        protected abstract void Validate();

        /// <summary>
        /// Every column Header is cast to ColumnHeaderVM, so all columns in Columns are expected to
        /// use these view models as headers. A Hidden column becomes Visible, and any other state,
        /// including Collapsed, becomes Hidden.
        /// </summary>
        private void ShowHideColumn(string title)
        {
            var column = Columns.FirstOrDefault(c => ((ColumnHeaderVM)c.Header).Title == title);
            if (column != null)
            {
                column.Visibility = column.Visibility == System.Windows.Visibility.Hidden ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            }
        }
    }
}
