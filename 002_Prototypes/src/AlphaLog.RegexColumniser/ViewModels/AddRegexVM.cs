/*
 * Backs the "Regex" settings tab: it wraps each stored RegexItem in a RegexItemVM, lets the user
 * add, remove, edit and cancel, and writes the list back to RegexDatabase on save. A new item
 * lives only in SelectedRegexItem while AddingNewRegex is true, and it joins RegexItems when
 * AddExecuted runs a second time. Removals change only the in-memory list until SaveExecuted
 * passes the remaining items to Store. The tab's HasUnSavedChanges is recomputed whenever an item
 * reports a change to its own flag.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using AlphaLog.RegexColumniser.Model;
using AlphaLog.UI.Common;
using AlphaLog.UI.Common.Settings.Model;
using Microsoft.Practices.Prism.Commands;

namespace AlphaLog.RegexColumniser.ViewModels
{
    [Export]
    public class AddRegexVM : TabSettingsVM
    {
        private readonly RegexDatabase _database;
        private readonly ISettingsManager _settings;
        private bool _addingNewRegex;
        private ObservableCollectionWithPropertyChanged<RegexItemVM> _regexItems;
        private RegexItemVM _selectedRegexItem;

        [ImportingConstructor]
        public AddRegexVM(ISettingsManager settings)
            : base("Regex")
        {
            _settings = settings;
            _database = settings.GetsSetting<RegexDatabase>();

            SaveRegexCommand = new DelegateCommand(SaveExecuted);
            AddRegexCommand = new DelegateCommand(AddExecuted);
            RemoveRegexCommand = new DelegateCommand<RegexItemVM>(RemoveExecuted);
            CancelRegexCommand = new DelegateCommand(CancelRegex);

            // need to convert the regex models to viewmodels 
            RegexItems =
                new ObservableCollectionWithPropertyChanged<RegexItemVM>(_database.GetItems().Select(r => new RegexItemVM(r, settings)));
            RegexItems.ItemPropertyChanged += RegexItems_ItemPropertyChanged;

            // With nothing stored, the tab opens straight into adding a blank item, so the editor
            // starts with a selection.
            if (RegexItems.Count >= 1)
            {
                SelectedRegexItem = RegexItems.FirstOrDefault();
            }
            else
            {
                AddExecuted();
            }
        }

        public ICommand AddRegexCommand { get; protected set; }

        public bool AddingNewRegex
        {
            get { return _addingNewRegex; }
            set { SetProperty(ref _addingNewRegex, value); }
        }

        public ICommand CancelRegexCommand { get; protected set; }

        public ObservableCollectionWithPropertyChanged<RegexItemVM> RegexItems
        {
            get { return _regexItems; }
            set { SetProperty(ref _regexItems, value); }
        }

        public DelegateCommand<RegexItemVM> RemoveRegexCommand { get; protected set; }

        public ICommand SaveRegexCommand { get; protected set; }

        public RegexItemVM SelectedRegexItem
        {
            get { return _selectedRegexItem; }
            set
            {
                SetProperty(ref _selectedRegexItem, value);
                // Lets bound controls re-query whether removal is allowed for the new selection.
                RemoveRegexCommand.RaiseCanExecuteChanged();
            }
        }

        private void AddExecuted()
        {
            // Second call, while an add is pending: the pending item is committed to the list, and
            // re-raising SelectedRegexItem refreshes bindings even though the selected object is
            // unchanged.
            if (AddingNewRegex)
            {
                RegexItems.Add(SelectedRegexItem);
                AddingNewRegex = false;
                OnPropertyChanged("SelectedRegexItem");
            }
            else
            {
                AddingNewRegex = true;
                // First call: starts an add with an empty name, pattern and field list; the item
                // is not in RegexItems yet.
                SelectedRegexItem =
                    new RegexItemVM(new RegexItem(string.Empty, string.Empty, new SourceField[] { }), _settings);
            }
        }

        private void CancelRegex()
        {
            AddingNewRegex = false;
            // Selecting something else drops the pending new item, since it was never added to the
            // list; with an empty list the selection becomes null.
            SelectedRegexItem = RegexItems.FirstOrDefault();
        }

        private void RegexItems_ItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasUnSavedChanges")
            {
                // One dirty item keeps the whole tab dirty, and the tab becomes clean only when
                // every item is.
                HasUnSavedChanges = RegexItems.Any(i => i.HasUnSavedChanges);
            }
        }

        private void RemoveExecuted(RegexItemVM itemToRemove)
        {
            RegexItems.Remove(itemToRemove);

            if (RegexItems.Count >= 1)
            {
                SelectedRegexItem = RegexItems.FirstOrDefault();
            }
            else
            {
                // Removing the last item starts a new blank one, the same as the constructor does.
                AddExecuted();
            }
        }

        private void SaveExecuted()
        {
            HasUnSavedChanges = false;
            // A pending new item is committed only if it was edited, and the reset below discards
            // an untouched one. Example: Add followed by Save with no typing leaves RegexItems
            // unchanged.
            if (AddingNewRegex && SelectedRegexItem.HasUnSavedChanges)
            {
                AddExecuted();
            }

            AddingNewRegex = false;
            // SaveChanges skips items with errors, so their edits stay unapplied and their dirty
            // flag stays set.
            RegexItems.ToList().ForEach(i => i.SaveChanges());
            // Items whose own HasErrors is set are left out of the set passed to Store.
            _database.Store(RegexItems.Where(f => !f.HasErrors).Select(r => r.Item).ToArray());
        }
    }
}
