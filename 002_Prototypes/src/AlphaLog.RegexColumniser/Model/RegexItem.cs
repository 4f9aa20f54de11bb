/*
 * Holds one named regex pattern and its field definitions, raises property-change notifications,
 * and converts to and from the XML element that RegexDatabase loads and stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using AlphaLog.UI.Common;
using AlphaLog.UI.Common.Settings.Model;
using Microsoft.Practices.Prism.Mvvm;

namespace AlphaLog.RegexColumniser.Model
{
    public class RegexItem : BindableBase, IEquatable<RegexItem>, IPersist
    {
        private const string RegexItemName = "RegexItem";

        private IEnumerable<SourceField> _fields;
        private string _settingsName;
        private string _value;

        /// <summary>
        /// Reads the name attribute, the element's text as the pattern, and each child of Fields as
        /// a SourceField; a missing name attribute or Fields element throws NullReferenceException.
        /// </summary>
        public RegexItem(XElement regex)
            : this(regex.Attribute("name").Value,
                regex.Value,
                regex.Element("Fields").Elements().Select(e => new SourceField(e)))
        {
        }

        public RegexItem(string name, string value, IEnumerable<SourceField> fields)
        {
            SettingsName = name;
            Value = value;
            // Copies the incoming sequence into a list, so later changes to the caller's sequence
            // do not show here.
            Fields = new List<SourceField>(fields);
        }

        public IEnumerable<SourceField> Fields
        {
            get { return _fields; }
            set { SetProperty(ref _fields, value); }
        }

        /// <summary>
        /// Builds a fresh Regex from the trimmed pattern on every read, so an invalid pattern
        /// throws ArgumentException wherever the property is used.
        /// </summary>
        public Regex Regex { get { return new Regex(Value.Trim()); } }

        public string SettingsName
        {
            get { return _settingsName; }
            set { SetProperty(ref _settingsName, value); }
        }

        public string Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }

        /// <summary>
        /// Fields are not compared, so two items with the same name and pattern count as equal even
        /// if their field lists differ; RegexDatabase.StoreCore uses this equality when deciding
        /// which entries to keep.
        /// </summary>
        public bool Equals(RegexItem other)
        {
            return _settingsName == other._settingsName &&
                   _value == other._value;
        }

        public XElement Serialize()
        {
            // The pattern is written as CDATA, so characters such as < and & stay readable in the
            // settings file.
            return new XElement(RegexItemName,
                new XAttribute("name", _settingsName),
                new XCData(Value),
                    new XElement("Fields", Fields.Select(f => f.Serialize())));
        }
    }
}
