using ElvoTor.Types.Accesses;
using System.Collections.ObjectModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart;

/// <summary>
/// Carries the normalized auto-fill selection and the accesses chosen for it to the lockchart actions.
/// </summary>
public class LockchartAutoFillAccessesResultParameter : ParameterBase
{
    public LockchartAutoFillAccessesResultParameter(int initialXPoint, int initialYPoint, int finalXPoint, int finalYPoint, ObservableCollection<object> horizontalItems, ObservableCollection<object> verticalItems, bool isEditModeDynamicKeys, AccessType simpleAccessType, AccessType doubleAccessAType, AccessType doubleAccessBType, bool flipped)
    {
        InitialXPoint = initialXPoint;
        InitialYPoint = initialYPoint;
        FinalXPoint = finalXPoint;
        FinalYPoint = finalYPoint;
        HorizontalItems = horizontalItems;
        VerticalItems = verticalItems;
        IsEditModeDynamicKeys = isEditModeDynamicKeys;
        SimpleAccessType = simpleAccessType;
        DoubleAccessAType = doubleAccessAType;
        DoubleAccessBType = doubleAccessBType;
        Flipped = flipped;
    }

    public int InitialXPoint { get; internal set; }
    public int InitialYPoint { get; internal set; }
    public int FinalXPoint { get; internal set; }
    public int FinalYPoint { get; internal set; }
    public ObservableCollection<object> HorizontalItems { get; internal set; }
    public ObservableCollection<object> VerticalItems { get; internal set; }
    public bool IsEditModeDynamicKeys { get; internal set; }
    public AccessType SimpleAccessType { get; internal set; }
    public AccessType DoubleAccessAType { get; internal set; }
    public AccessType DoubleAccessBType { get; internal set; }
    public bool Flipped { get; internal set; }
}
