using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlphaLog.UI.Common
{
    /// <summary>
    ///     A BindingList whose new items are made by the given factory
    /// </summary>
    public class BindingListEx<T> : BindingList<T>
    {
        public BindingListEx(IList<T> list, Func<T> create)
            : base(list)
        {
            AddingNew += (sender, e) => e.NewObject = create();
        }
    }
}
