using System.Collections.ObjectModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart;

/// <summary>
/// Carries the lockchart selection, horizontal position first, to the auto-fill dialogs.
/// </summary>
public class LockchartAutoFillAccessesParameter : ParameterBase
{
    public LockchartAutoFillAccessesParameter(int initialXPoint, int initialYPoint, int finalXPoint, int finalYPoint, ObservableCollection<object> horizontalItems, ObservableCollection<object> verticalItems, bool isEditModeDynamicKeys, bool flipped)
    {
        InitialXPoint = initialXPoint;
        InitialYPoint = initialYPoint;
        FinalXPoint = finalXPoint;
        FinalYPoint = finalYPoint;
        HorizontalItems = horizontalItems;
        VerticalItems = verticalItems;
        IsEditModeDynamicKeys = isEditModeDynamicKeys;
        Flipped = flipped;
    }

    public int InitialXPoint { get; internal set; }
    public int InitialYPoint { get; internal set; }
    public int FinalXPoint { get; internal set; }
    public int FinalYPoint { get; internal set; }
    public ObservableCollection<object> HorizontalItems { get; internal set; }
    public ObservableCollection<object> VerticalItems { get; internal set; }
    public bool IsEditModeDynamicKeys { get; internal set; }
    public bool Flipped { get; internal set; }
}
