using System.Collections.ObjectModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart;

/// <summary>
/// Carries the lockchart selection, vertical position first, to the report settings.
/// </summary>
public class LockchartReportSelectionParameter : ParameterBase
{
    public LockchartReportSelectionParameter(int firstVertical, int firstHorizontal, int lastVertical, int lastHorizontal, ObservableCollection<object> horizontalItems, ObservableCollection<object> verticalItems)
    {
        FirstVertical = firstVertical;
        FirstHorizontal = firstHorizontal;
        LastVertical = lastVertical;
        LastHorizontal = lastHorizontal;
        HorizontalItems = horizontalItems;
        VerticalItems = verticalItems;
    }

    public int FirstVertical { get; internal set; }
    public int FirstHorizontal { get; internal set; }
    public int LastVertical { get; internal set; }
    public int LastHorizontal { get; internal set; }
    public ObservableCollection<object> HorizontalItems { get; internal set; }
    public ObservableCollection<object> VerticalItems { get; internal set; }
}
