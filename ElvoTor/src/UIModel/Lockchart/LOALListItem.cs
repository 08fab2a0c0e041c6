using ElvoTor.DataModel;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.UIModel.Lockchart
{
    /// <summary>
    /// One entry of a dynamic key's list of accessible locks: a cylinder and the side it opens.
    /// </summary>
    public class LOALListItem
    {
        public LOALListItem(Cylinder cylinder, LockchartAccessSide cylinderSide)
        {
            Cylinder = cylinder;
            CylinderSide = cylinderSide;
        }

        public Cylinder Cylinder { get; private set; }
        public LockchartAccessSide CylinderSide { get; private set; }
    }
}
