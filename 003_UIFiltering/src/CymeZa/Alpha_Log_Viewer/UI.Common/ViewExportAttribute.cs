using System;
using System.ComponentModel.Composition;

namespace AlphaLog.UI.Common
{
    /// <summary>
    ///     Exports a view together with the region and the tree path under which the host shows it
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ViewExportAttribute : ExportAttribute
    {
        public ViewExportAttribute()
            : base(typeof(object))
        {
        }

        public string RegionName { get; set; }

        public string TreePath { get; set; }
    }
}
