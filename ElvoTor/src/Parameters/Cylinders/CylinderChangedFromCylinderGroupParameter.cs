/*
 * Records a cylinder's move between two cylinder groups by their integer IDs; the constructor
 * takes the old ID before the new one.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cylinders;

public class CylinderChangedFromCylinderGroupParameter : ParameterBase
{
    public CylinderChangedFromCylinderGroupParameter(int idOldCylinderGroup, int idNewCylinderGroup)
    {
        IDOldCylinderGroup = idOldCylinderGroup;
        IDNewCylinderGroup = idNewCylinderGroup;
    }

    public int IDOldCylinderGroup { get; internal set; }
    public int IDNewCylinderGroup { get; internal set; }
}
