/*
 * Checks that a LogDescriptorCollection built from a row of cells and a map of column types shows
 * each column to TypeDescriptor as a property with that column's name, type and cell value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlphaLog.UI.Common;
using Xunit;

namespace AlphaLog.Tests
{
    public class LogDescriptorCollectionTests
    {
        [Fact]
        public void RowDescribesEachColumnWithItsTypeAndValue()
        {
            var time = new DateTime(2026, 2, 1, 10, 0, 0);
            var row = new LogDescriptorCollection(
                new Dictionary<string, object> { { "Time", time }, { "Level", "INFO" }, { "Thread", 4.0 } },
                new Dictionary<string, Type> { { "Time", typeof(DateTime) }, { "Level", typeof(string) }, { "Thread", typeof(double) } });

            var properties = TypeDescriptor.GetProperties(row).Cast<PropertyDescriptor>().ToList();

            // The expected order is the insertion order of the dictionaries, Time, Level, Thread,
            // so the collection must keep the columns in that order.
            Assert.Equal(new[] { "Time", "Level", "Thread" }, properties.Select(p => p.Name));
            Assert.Equal(new[] { typeof(DateTime), typeof(string), typeof(double) }, properties.Select(p => p.PropertyType));
            Assert.Equal(new object[] { time, "INFO", 4.0 }, properties.Select(p => p.GetValue(row)));
        }
    }
}
