/*
 * The eight filter operations, grouped into three categories by MatcherHelpers.
 */
namespace AlphaLog.Matcher
{
    public enum MatcherType
    {
        Contains,
        StartsWith,
        EndsWith,
        EqualTo,
        GreaterThan,
        LessThan,
        UnixTimeGreaterThanOrEqualTo,
        UnixTimeLessThanOrEqualTo
    }
}
