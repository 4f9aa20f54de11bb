// Stand-in for Prism 5's ViewSortHintAttribute: only the members this project calls.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ViewSortHintAttribute : Attribute
    {
        public ViewSortHintAttribute(string hint)
        {
            Hint = hint;
        }

        public string Hint { get; private set; }
    }
}
