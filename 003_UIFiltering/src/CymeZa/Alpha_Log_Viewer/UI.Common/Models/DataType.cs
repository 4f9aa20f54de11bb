/*
 * The kinds of value a log field holds; DateTime also needs a format.
 */
namespace AlphaLog.UI.Common.Models
{
    public enum DataType
    {
        String,
        Number,
        DateTime
    }
}
