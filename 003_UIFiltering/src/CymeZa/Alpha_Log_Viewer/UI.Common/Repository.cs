using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace AlphaLog.UI.Common
{
    /// <summary>
    ///     Holds the persisted items of one settings section and tells listeners when they are stored
    /// </summary>
    public abstract class Repository<T> where T : IPersist
    {
        public event EventHandler Updated;

        public abstract string SettingsName { get; }

        public abstract IEnumerable<T> GetItems();

        public abstract void Initialize(XElement settings);

        public void Store(IEnumerable<T> items)
        {
            StoreCore(items);
            Updated?.Invoke(this, EventArgs.Empty);
        }

        protected abstract void StoreCore(IEnumerable<T> items);
    }
}
