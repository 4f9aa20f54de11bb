/*
 * Tests the regex settings tab: how AddRegexVM keeps one regex selected while regexes are added,
 * cancelled and removed, how saving writes every item to the RegexDatabase and clears the unsaved
 * flag, and how RegexItemVM holds back a field that is not valid.
 */
using System.Linq;
using AlphaLog.RegexColumniser.Model;
using AlphaLog.RegexColumniser.ViewModels;
using AlphaLog.UI.Common.Models;
using AlphaLog.UI.Common.Settings.Model;
using Xunit;

namespace AlphaLog.Tests
{
    public class SettingsTabTests
    {
        /// <summary>
        /// A database filled by Store alone, without Initialize from settings XML.
        /// </summary>
        private static RegexDatabase Database(params RegexItem[] items)
        {
            var database = new RegexDatabase();
            database.Store(items);
            return database;
        }

        [Fact]
        public void AddCancelAndRemoveKeepOneRegexSelected()
        {
            // With no stored regex the view model starts in adding mode on a new item whose regex
            // text is empty.
            var empty = new AddRegexVM(new TestSettings(Database()));
            Assert.Empty(empty.RegexItems);
            Assert.True(empty.AddingNewRegex);
            Assert.Equal(string.Empty, empty.SelectedRegexItem.Value);

            var first = new RegexItem("First", "^(?<A>a)", new SourceField[0]);
            var vm = new AddRegexVM(new TestSettings(Database(first)));
            Assert.Same(first, vm.SelectedRegexItem.Item);

            // The first Execute starts adding a new item; the second, after a name is set, adds it
            // to the list.
            vm.AddRegexCommand.Execute(null);
            Assert.True(vm.AddingNewRegex);
            vm.SelectedRegexItem.Name = "Second";
            vm.AddRegexCommand.Execute(null);
            Assert.Equal(new[] { "First", "Second" }, vm.RegexItems.Select(r => r.Name));

            vm.AddRegexCommand.Execute(null);
            // Cancel leaves adding mode and selects the first regex again.
            vm.CancelRegexCommand.Execute(null);
            Assert.False(vm.AddingNewRegex);
            Assert.Same(first, vm.SelectedRegexItem.Item);

            // Removing the selected first item selects the next; removing the last empties the
            // list and returns to adding mode.
            vm.RemoveRegexCommand.Execute(vm.RegexItems[0]);
            Assert.Equal("Second", vm.SelectedRegexItem.Name);
            vm.RemoveRegexCommand.Execute(vm.RegexItems[0]);
            Assert.Empty(vm.RegexItems);
            Assert.True(vm.AddingNewRegex);
        }

        [Fact]
        public void SaveStoresEditsAndClearsTheUnsavedFlag()
        {
            var database = Database(new RegexItem("First", "^(?<A>a)", new SourceField[0]));
            var vm = new AddRegexVM(new TestSettings(database));
            Assert.False(vm.HasUnSavedChanges);

            vm.SelectedRegexItem.Value = "^(?<Level>[A-Z]+) (?<Message>.*)";
            Assert.True(vm.HasUnSavedChanges);
            // PossibleFields are the named groups of the edited regex text, in their order.
            Assert.Equal(new[] { "Level", "Message" }, vm.SelectedRegexItem.PossibleFields);
            vm.AddRegexCommand.Execute(null);
            vm.SelectedRegexItem.Name = "Second";
            vm.AddRegexCommand.Execute(null);
            vm.SaveRegexCommand.Execute(null);

            Assert.False(vm.HasUnSavedChanges);
            Assert.Equal(new[] { "First", "Second" }, database.GetItems().Select(r => r.SettingsName).OrderBy(n => n));
            Assert.Equal("^(?<Level>[A-Z]+) (?<Message>.*)", database.GetItems().First(r => r.SettingsName == "First").Value);

            vm.RegexItems[0].Name = "Renamed";
            vm.AddRegexCommand.Execute(null);
            vm.SelectedRegexItem.Name = "Third";
            // Save also stores the item still being added, here Third, and ends adding mode; the
            // rename of First is stored too.
            vm.SaveRegexCommand.Execute(null);
            Assert.False(vm.AddingNewRegex);
            Assert.Equal(new[] { "Renamed", "Second", "Third" }, database.GetItems().Select(r => r.SettingsName).OrderBy(n => n));
        }

        [Fact]
        public void FieldWithErrorsIsNotSaved()
        {
            var regex = new RegexItemVM(new RegexItem("First", "^(?<Time>.{23})", new SourceField[0]), new TestSettings(null));
            // AddNew on the Fields list creates a SourceFieldVM, as the cast requires.
            var field = (AlphaLog.UI.Common.ViewModels.SourceFieldVM)((System.ComponentModel.IBindingList)regex.Fields).AddNew();
            field.Title = "Time";
            field.DataType = DataType.DateTime;
            Assert.True(regex.HasUnSavedChanges);

            // A DateTime field with no format is not saved and the unsaved flag stays set; once a
            // format is given, saving keeps the field and clears the flag.
            regex.SaveChanges();
            Assert.Empty(regex.Item.Fields);
            Assert.True(regex.HasUnSavedChanges);

            field.Format = "yyyy-MM-dd HH:mm:ss,fff";
            regex.SaveChanges();
            Assert.Equal("Time", regex.Item.Fields.Single().Title);
            Assert.False(regex.HasUnSavedChanges);
        }
    }
}
