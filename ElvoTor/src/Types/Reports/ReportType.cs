/*
 * Report kinds; PersonKeyList is the only member besides None.
 */
namespace ElvoTor.Types.Reports
{
    public enum ReportType
    {
        None = 0,
        PersonKeyList = 1
    }
}
