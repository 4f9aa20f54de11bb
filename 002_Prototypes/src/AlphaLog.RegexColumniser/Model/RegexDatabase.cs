/*
 * Keeps the stored regex definitions in a dictionary keyed by each item's SettingsName, loads it
 * from the "RegexItem" children of a settings element, and rewrites it when a new item set is
 * stored. View models edit RegexItem objects in place, so an item's name can drift from its key,
 * and StoreCore drops such stale keys.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using AlphaLog.UI.Common;

namespace AlphaLog.RegexColumniser.Model
{
    [Export]
    public class RegexDatabase : Repository<RegexItem>
    {
        private const string RegexSettingsName = "RegexItems";

        private Dictionary<string, RegexItem> _regexItems = new Dictionary<string, RegexItem>();

        public override string SettingsName
        {
            get { return RegexSettingsName; }
        }

        public override IEnumerable<RegexItem> GetItems()
        {
            return _regexItems.Values;
        }

        public override void Initialize(XElement regex)
        {
            // Replaces the whole dictionary; two elements with the same name attribute make
            // ToDictionary throw.
            _regexItems = regex.Elements("RegexItem").Select(r => new RegexItem(r)).ToDictionary(k => k.SettingsName, v => v);
        }

        public void RemoveRegex(string name)
        {
            _regexItems.Remove(name);
        }

        protected override void StoreCore(IEnumerable<RegexItem> items)
        {
            // An entry goes when its item was renamed after storing or is absent from the new set,
            // and Contains compares with RegexItem.Equals (name and pattern). Example: an item
            // stored as "A" and renamed "B" fails the key check, is removed here, then re-added
            // under "B" below.
            var removeItems = _regexItems.Where(p => p.Key != p.Value.SettingsName || !items.Contains(p.Value));
            // ToList snapshots the lazy query, since removing from a dictionary while enumerating
            // it throws.
            foreach (var r in removeItems.ToList())
            {
                _regexItems.Remove(r.Key);
            }

            foreach (var regexItem in items)
            {
                if (_regexItems.ContainsKey(regexItem.SettingsName))
                {
                    _regexItems[regexItem.SettingsName] = regexItem;
                }
                else
                {
                    _regexItems.Add(regexItem.SettingsName, regexItem);
                }
            }
        }
    }
}
