/*
 * Report output formats, numbered 1 and 2; None is 0.
 */
namespace ElvoTor.Types.Reports
{
    public enum ReportOutputFormat
    {
        None = 0,
        PDF = 1,
        Excel = 2
    }
}
