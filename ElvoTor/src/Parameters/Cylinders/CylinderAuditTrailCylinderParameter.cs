/*
 * Wraps one Cylinder as a parameter object; the reference is stored as given, with no null check.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cylinders;

public class CylinderAuditTrailCylinderParameter : ParameterBase
{
    public CylinderAuditTrailCylinderParameter(Cylinder cylinder)
    {
        Cylinder = cylinder;
    }

    public Cylinder Cylinder { get; internal set; }
}
