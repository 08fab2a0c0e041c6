using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    /// <summary>
    /// Standard (version 1) preview information of a package, filled by the trick resolver.
    /// </summary>
    public class SGUFIPreviewInformationStandard
    {
        public string SystemNumber { get; set; }
        public string Project { get; set; }
        public DateTime ExportDate { get; set; }
        public int Version { get; set; }
        public DateTime ModifyDate { get; set; }
    }
}
