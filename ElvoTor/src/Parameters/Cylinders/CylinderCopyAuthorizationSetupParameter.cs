/*
 * Passes a Cylinder for a copy-authorization setup step; the reference is stored as given, null
 * included.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cylinders;

public class CylinderCopyAuthorizationSetupParameter : ParameterBase
{
    public CylinderCopyAuthorizationSetupParameter(Cylinder cylinder)
    {
        Cylinder = cylinder;
    }

    public Cylinder Cylinder { get; internal set; }
}
