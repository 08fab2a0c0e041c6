// Stand-in for Telerik Reporting's report, book and page settings: only the members this
// project calls.
using System.Collections.Generic;
using System.Drawing;
using Telerik.Reporting.Drawing;

namespace Telerik.Reporting
{
    public enum WatermarkOrientation { Horizontal, Vertical, Diagonal }

    public enum WatermarkPosition { Behind, Front }

    public class TextWatermark
    {
        public string Text { get; set; }

        public Color Color { get; set; }

        public Drawing.Font Font { get; } = new Drawing.Font();

        public WatermarkOrientation Orientation { get; set; }

        public WatermarkPosition Position { get; set; }

        public bool PrintOnFirstPage { get; set; }

        public bool PrintOnLastPage { get; set; }

        public double Opacity { get; set; } = 1;
    }

    public class PageSettings
    {
        public MarginsU Margins { get; set; } = new MarginsU(Unit.Cm(1), Unit.Cm(1), Unit.Cm(1), Unit.Cm(1));

        public bool Landscape { get; set; }

        public List<TextWatermark> Watermarks { get; } = new List<TextWatermark>();
    }

    /// <summary>
    /// Anything a report source can hold: a report or a book of reports.
    /// </summary>
    public interface IReportDocument
    {
        string DocumentName { get; set; }
    }

    public class Report : ReportItemBase, IReportDocument
    {
        public string DocumentName { get; set; }

        public object DataSource { get; set; }

        public PageSettings PageSettings { get; } = new PageSettings();

        public ItemList<StyleRule> StyleSheet { get; } = new ItemList<StyleRule>();

        public Unit Width { get; set; }
    }

    public class ReportBook : IReportDocument
    {
        public string DocumentName { get; set; }

        public List<Report> Reports { get; } = new List<Report>();
    }

    public abstract class ReportSource
    {
    }

    public class InstanceReportSource : ReportSource
    {
        public IReportDocument ReportDocument { get; set; }
    }
}
