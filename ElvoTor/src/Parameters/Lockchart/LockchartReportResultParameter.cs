using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart;

/// <summary>
/// Carries the lockchart range chosen for the report.
/// </summary>
public class LockchartReportResultParameter : ParameterBase
{
    public LockchartReportResultParameter(int firstVertical, int firstHorizontal, int lastVertical, int lastHorizontal)
    {
        FirstVertical = firstVertical;
        FirstHorizontal = firstHorizontal;
        LastVertical = lastVertical;
        LastHorizontal = lastHorizontal;
    }

    public int FirstVertical { get; internal set; }
    public int FirstHorizontal { get; internal set; }
    public int LastVertical { get; internal set; }
    public int LastHorizontal { get; internal set; }
}
