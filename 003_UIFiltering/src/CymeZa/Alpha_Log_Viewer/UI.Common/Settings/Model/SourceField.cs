using System.Xml.Linq;
using AlphaLog.UI.Common.Models;

namespace AlphaLog.UI.Common.Settings.Model
{
    /// <summary>
    ///     A field of a log entry: its title, its type and, for a date and time, its format
    /// </summary>
    public class SourceField
    {
        private const string SourceFieldName = "Field";

        public SourceField()
        {
        }

        public SourceField(XElement field)
        {
            Title = (string)field.Attribute("title");
            DataType = (DataType)System.Enum.Parse(typeof(DataType), (string)field.Attribute("dataType"));
            Format = (string)field.Attribute("format");
        }

        public DataType DataType { get; set; }

        public string Format { get; set; }

        public string Title { get; set; }

        public XElement Serialize()
        {
            return new XElement(SourceFieldName,
                new XAttribute("title", Title ?? string.Empty),
                new XAttribute("dataType", DataType),
                Format == null ? null : new XAttribute("format", Format));
        }
    }
}
