using ElvoTor.Types.Lockchart;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart;

/// <summary>
/// Carries the cylinder side chosen for the lockchart auto-fill.
/// </summary>
public class LockchartAutoFillSelectedCylinderSideParameter : ParameterBase
{
    public LockchartAutoFillSelectedCylinderSideParameter(LockchartAccessSide cylinderSide)
    {
        CylinderSide = cylinderSide;
    }

    public LockchartAccessSide CylinderSide { get; internal set; }
}
