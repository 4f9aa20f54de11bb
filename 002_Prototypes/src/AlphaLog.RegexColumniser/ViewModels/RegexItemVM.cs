/*
 * Wraps one RegexItem for editing. Name and Value write straight through to the model, fields are
 * edited as SourceFieldVM objects in a binding list, and errors come from an ErrorsContainer
 * through INotifyDataErrorInfo. Every property change other than HasUnSavedChanges marks the view
 * model dirty, including changes relayed from field items. SaveChanges copies the field edits back
 * into the model and clears the flag, but only when neither the view model nor any field has
 * errors.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using AlphaLog.RegexColumniser.Model;
using AlphaLog.UI.Common;
using AlphaLog.UI.Common.Settings.Model;
using AlphaLog.UI.Common.ViewModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.ViewModel;

namespace AlphaLog.RegexColumniser.ViewModels
{
    public class RegexItemVM : BindableBase, INotifyDataErrorInfo
    {
        private readonly ErrorsContainer<string> _errorContainer;
        private readonly RegexItem _regexItem;
        private bool _hasUnSavedChanges;
        private ISettingsManager _settings;

        public RegexItemVM(RegexItem regexItem, ISettingsManager settings)
        {
            _errorContainer = new ErrorsContainer<string>(OnErrorsChanged);
            _settings = settings;
            _regexItem = regexItem;

            // have to do the conversion of the fields here
            Fields = new BindingListEx<SourceFieldVM>(regexItem.Fields.Select(f => new SourceFieldVM(f, settings)).ToList(),
                () => new SourceFieldVM(new SourceField(), settings));

            // need to be notified when the collection changes so that we can udate the validation
            Fields.ListChanged += Fields_ListChanged;
            // Nothing during construction raises PropertyChanged, so a new view model starts
            // clean.
            PropertyChanged += RegexItemVM_PropertyChanged;

            // the command to remove a specifi field
            RemoveFieldCommand = new DelegateCommand<SourceFieldVM>(RemoveField);
        }

        /// <summary>
        ///     Gets all of the filed defintions for the given regex
        /// </summary>
        public BindingList<SourceFieldVM> Fields { get; set; }

        public bool HasErrors
        {
            // Reflects only errors recorded in the container, not those of individual fields,
            // which SaveChanges checks separately.
            get { return _errorContainer.HasErrors; }
        }

        /// <summary>
        ///     Holds whether there are changes that have not been saved
        /// </summary>
        public bool HasUnSavedChanges
        {
            get { return _hasUnSavedChanges; }
            set { SetProperty(ref _hasUnSavedChanges, value); }
        }

        public RegexItem Item
        {
            get { return _regexItem; }
        }

        public string Name
        {
            get { return _regexItem.SettingsName; }
            set
            {
                // The model changes at once, before SaveChanges, and AddRegexVM wraps the same
                // objects RegexDatabase holds, so StoreCore later meets a key that no longer
                // matches the name.
                _regexItem.SettingsName = value;
                OnPropertyChanged(() => Name);
            }
        }

        /// <summary>
        ///     Gets a collection of the field names which the user can choose from
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> PossibleFields
        {
            get
            {
                // Builds a Regex from the current pattern on each read, so an invalid pattern
                // throws here.
                var regex = new Regex(Value.Trim());
                // Group "0" is the whole match and is left out, while unnamed groups still appear
                // by number. Example: "(?<Level>\w+) (\d+)" yields "1" and "Level".
                return regex.GetGroupNames().Where(f => f != "0");
            }
        }

        public ICommand RemoveFieldCommand { get; protected set; }

        public string Value
        {
            get { return _regexItem.Value; }
            set
            {
                _regexItem.Value = value;
                OnPropertyChanged(() => Value);
            }
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public IEnumerable GetErrors(string propertyName)
        {
            return _errorContainer.GetErrors(propertyName);
        }

        public void SaveChanges()
        {
            // Nothing is applied when this item or any field has errors, and HasUnSavedChanges
            // then stays set.
            if (!HasErrors &&
                // the fields must have no errors either
                Fields.Count(f => f.HasErrors) == 0)
            {
                // apply changes to the internal collections
                _regexItem.SettingsName = Name;
                _regexItem.Value = Value;
                // Name and Value already live in the model through their setters; this line
                // replaces the model's fields with each field view model's GetField result.
                _regexItem.Fields = Fields.Select(f => f.GetField());
                HasUnSavedChanges = false;
            }
        }

        protected virtual void OnErrorsChanged(string propertyName)
        {
            // The delegate is copied first, so a handler removed between the null check and the
            // call cannot leave a null invocation.
            EventHandler<DataErrorsChangedEventArgs> handler = ErrorsChanged;
            if (handler != null)
                handler(this, new DataErrorsChangedEventArgs(propertyName));
        }

        private void Fields_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only edits inside an existing field are relayed, re-raised under the field's
            // property name so that RegexItemVM_PropertyChanged marks the item dirty.
            if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                OnPropertyChanged(e.PropertyDescriptor.Name);
            }
        }

        private void RegexItemVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Without this exclusion, SaveChanges setting the flag to false would raise
            // PropertyChanged and set it straight back to true.
            if (e.PropertyName != "HasUnSavedChanges")
            {
                HasUnSavedChanges = true;
            }
        }

        private void RemoveField(SourceFieldVM field)
        {
            Fields.Remove(field);
        }
    }
}
