/*
 * Carries which cylinder sides were chosen; the two flags are independent, so both, one or neither
 * may be true.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cylinders;

public class CylinderSideSelectedParameter : ParameterBase
{
    public CylinderSideSelectedParameter(bool aSide, bool bSide)
    {
        ASide = aSide;
        BSide = bSide;
    }

    public bool ASide { get; internal set; }
    public bool BSide { get; internal set; }
}
