namespace AlphaLog.UI.Common
{
    /// <summary>
    ///     Hands out the settings objects shared by the whole program, one instance per type
    /// </summary>
    public interface ISettingsManager
    {
        T GetsSetting<T>();
    }
}
