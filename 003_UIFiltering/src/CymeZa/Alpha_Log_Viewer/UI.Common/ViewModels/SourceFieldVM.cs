/*
 * An editable copy of a SourceField. The constructor copies its title, type and format into
 * bindable properties that notify on change. GetField builds a new SourceField from the current
 * values and leaves the original untouched.
 */
using AlphaLog.UI.Common.Models;
using AlphaLog.UI.Common.Settings.Model;
using Microsoft.Practices.Prism.Mvvm;

namespace AlphaLog.UI.Common.ViewModels
{
    /// <summary>
    ///     Edits one field of a log entry
    /// </summary>
    public class SourceFieldVM : BindableBase
    {
        private DataType _dataType;
        private string _format;
        private string _title;

        public SourceFieldVM(SourceField field, ISettingsManager settings)
        {
            _title = field.Title;
            _dataType = field.DataType;
            _format = field.Format;
        }

        public DataType DataType
        {
            get { return _dataType; }
            set { SetProperty(ref _dataType, value); }
        }

        public string Format
        {
            get { return _format; }
            set { SetProperty(ref _format, value); }
        }

        public bool HasErrors
        {
            // This is computed on every read. For example, title "Time" with DateTime and no
            // format gives true, while Number with no format gives false.
            get { return string.IsNullOrEmpty(Title) || (DataType == DataType.DateTime && string.IsNullOrEmpty(Format)); }
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public SourceField GetField()
        {
            return new SourceField { Title = Title, DataType = DataType, Format = Format };
        }
    }
}
