namespace ElvoTor.Managers.Reports.ReportHeaders
{
    /// <summary>
    /// Header for electronic key reports on landscape pages. It lays out the same page header and
    /// report header as the portrait generator.
    /// </summary>
    public class LandscapeElectronicKeyInformationReportHeaderGenerator : ElectronicKeyInformationReportHeaderGenerator
    {
    }
}
