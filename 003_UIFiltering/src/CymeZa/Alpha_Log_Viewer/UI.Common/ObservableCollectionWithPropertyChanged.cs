/*
 * Keeps a PropertyChanged subscription on each item that is currently in the collection. It relays
 * each item's change through ItemPropertyChanged, with that item as the sender. Every mutation
 * override subscribes or unsubscribes before it calls the base, so the subscriptions follow the
 * contents.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace AlphaLog.UI.Common
{
    /// <summary>
    ///     An ObservableCollection that also tells when a property of one of its items changes
    /// </summary>
    public class ObservableCollectionWithPropertyChanged<T> : ObservableCollection<T>
        where T : INotifyPropertyChanged
    {
        public ObservableCollectionWithPropertyChanged(IEnumerable<T> items)
            : base(items)
        {
            // The base constructor copies the items without calling InsertItem, so they are hooked
            // here.
            foreach (var item in Items)
            {
                item.PropertyChanged += Item_PropertyChanged;
            }
        }

        public event PropertyChangedEventHandler ItemPropertyChanged;

        /// <summary>
        /// The items are unhooked before the base clears them, because Items is empty afterwards.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (var item in Items)
            {
                item.PropertyChanged -= Item_PropertyChanged;
            }
            base.ClearItems();
        }

        protected override void InsertItem(int index, T item)
        {
            // An item that is inserted twice is subscribed twice, so a single change raises
            // ItemPropertyChanged twice.
            item.PropertyChanged += Item_PropertyChanged;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            // The outgoing item is unhooked while it is still at index.
            Items[index].PropertyChanged -= Item_PropertyChanged;
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            // The replaced item is unhooked and the new one is hooked.
            Items[index].PropertyChanged -= Item_PropertyChanged;
            item.PropertyChanged += Item_PropertyChanged;
            base.SetItem(index, item);
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ItemPropertyChanged?.Invoke(sender, e);
        }
    }
}
