using System.Xml.Linq;

namespace AlphaLog.UI.Common
{
    /// <summary>
    ///     An item that is stored in the settings under its name
    /// </summary>
    public interface IPersist
    {
        string SettingsName { get; }

        XElement Serialize();
    }
}
