/*
 * The three value kinds that decide how MatchFactory parses and compares.
 */
namespace AlphaLog.Matcher
{
    public enum MatcherCategory
    {
        Strings,
        Numerical,
        UnixTime
    }
}
