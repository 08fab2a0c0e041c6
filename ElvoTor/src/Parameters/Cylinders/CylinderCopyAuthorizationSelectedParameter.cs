/*
 * Passes the selected Cylinder along as a parameter; the constructor stores the reference without
 * checking it.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cylinders;

public class CylinderCopyAuthorizationSelectedParameter : ParameterBase
{
    public CylinderCopyAuthorizationSelectedParameter(Cylinder cylinder)
    {
        Cylinder = cylinder;
    }

    public Cylinder Cylinder { get; internal set; }
}
