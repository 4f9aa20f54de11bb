using Microsoft.Practices.Prism.Mvvm;

namespace AlphaLog.UI.Common
{
    /// <summary>
    ///     Base of the view models shown as a tab of the settings
    /// </summary>
    public abstract class TabSettingsVM : BindableBase
    {
        private bool _hasUnSavedChanges;

        protected TabSettingsVM(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool HasUnSavedChanges
        {
            get { return _hasUnSavedChanges; }
            set { SetProperty(ref _hasUnSavedChanges, value); }
        }
    }
}
