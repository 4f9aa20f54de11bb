/*
 * Exposes a row dictionary to data binding as read-only properties, one per entry of the column
 * map, so a grid can show each value under its column name. The descriptors are built once in the
 * constructor and returned for every GetProperties call. Each ColumnDescriptor reads its value by
 * looking up its own name in the row's Items. The row and the column map must agree, because
 * reading a column that the row lacks throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace AlphaLog.UI.Common
{
    /// <summary>
    ///     One columnized row, described to data binding as one property per column of the columnizer
    /// </summary>
    public class LogDescriptorCollection : CustomTypeDescriptor
    {
        private readonly PropertyDescriptorCollection _properties;

        public LogDescriptorCollection(Dictionary<string, object> items, Dictionary<string, Type> columns)
        {
            Items = items;
            // Passing true makes the collection read-only, so binding code cannot add or remove
            // columns.
            _properties = new PropertyDescriptorCollection(
                columns.Select(c => (PropertyDescriptor)new ColumnDescriptor(c.Key, c.Value)).ToArray(), true);
        }

        public Dictionary<string, object> Items { get; private set; }

        public override PropertyDescriptorCollection GetProperties()
        {
            return _properties;
        }

        /// <summary>
        /// The attribute filter is ignored, so a filtered request still gets every column.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return _properties;
        }

        private class ColumnDescriptor : PropertyDescriptor
        {
            private readonly Type _type;

            /// <summary>
            /// The column's type becomes the property type, which lets a bound control format the
            /// value by its type.
            /// </summary>
            public ColumnDescriptor(string name, Type type)
                : base(name, null)
            {
                _type = type;
            }

            public override Type ComponentType
            {
                get { return typeof(LogDescriptorCollection); }
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override Type PropertyType
            {
                get { return _type; }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override object GetValue(object component)
            {
                // This throws InvalidCastException for a component of another type and
                // KeyNotFoundException when the row has no entry for this column.
                return ((LogDescriptorCollection)component).Items[Name];
            }

            /// <summary>
            /// This does nothing, which matches CanResetValue returning false.
            /// </summary>
            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
                throw new NotSupportedException();
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
    }
}
