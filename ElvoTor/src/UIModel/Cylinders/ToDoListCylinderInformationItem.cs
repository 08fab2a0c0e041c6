using ElvoTor.DataModel;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.UIModel.Cylinders
{
    /// <summary>
    /// A cylinder side that still has jobs to do, as listed in the to-do list report.
    /// </summary>
    public class ToDoListCylinderInformationItem
    {
        public ToDoListCylinderInformationItem(Cylinder cylinder, LockchartAccessSide cylinderSide)
        {
            Cylinder = cylinder;
            CylinderSide = cylinderSide;
        }

        public Cylinder Cylinder { get; private set; }
        public LockchartAccessSide CylinderSide { get; private set; }
    }
}
