using ElvoTor.DataModel;
using ElvoTor.Types.Cylinders;
using ElvoTor.Utils.Base;

namespace ElvoTor.UIModel.Cylinders
{
    /// <summary>
    /// A cylinder in the cylinder group card; Checked marks it as a member of the group.
    /// </summary>
    public class CylinderInCylinderGroupItem : PropertyChangedNotifier
    {
        private bool _Checked;

        public CylinderInCylinderGroupItem(Cylinder cylinder)
        {
            Cylinder = cylinder;
        }

        public Cylinder Cylinder { get; private set; }

        public CylinderStatus Status => Cylinder.Status;

        public bool Checked
        {
            get => _Checked;
            set
            {
                _Checked = value;
                Changed(nameof(Checked));
            }
        }
    }
}
