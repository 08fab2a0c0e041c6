using ElvoTor.DataModel.Base;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel.SubModel.Cylinders
{
    /// <summary>
    /// A cylinder side that a broken or lost key opens, offered to be marked as affected. The list
    /// columns show it as Checked, CylinderName, CylinderSecondName, CylinderMarking and Side.
    /// </summary>
    public class KeyLostAffectedCylinderItem : SystemIndexedEntity<int>
    {
        private bool _selected;
        private int _idElement;
        private Cylinder _cylinder;
        private LockchartAccessSide _cylinderSide;

        /// <summary>
        /// Whether the user picked this cylinder side; Checked is the same value.
        /// </summary>
        public bool Selected
        {
            get => _selected;
            set
            {
                if (_selected == value) return;
                _selected = value;
                Changed(nameof(Selected));
                Changed(nameof(Checked));
            }
        }

        public bool Checked
        {
            get => Selected;
            set => Selected = value;
        }

        /// <summary>
        /// ID of the cylinder.
        /// </summary>
        public int IDElement
        {
            get => _idElement;
            set
            {
                if (_idElement == value) return;
                _idElement = value;
                _cylinder = null;
                Changed(nameof(IDElement));
            }
        }

        /// <summary>
        /// Loaded on first read from IDSystem and IDElement.
        /// </summary>
        public Cylinder Cylinder
        {
            get
            {
                if (_cylinder == null) _cylinder = new CylinderLazyFinder().Get(IDSystem, IDElement);
                return _cylinder;
            }
        }

        public string CylinderName => Cylinder?.Name;

        public string CylinderSecondName => Cylinder?.SecondName;

        public string CylinderMarking => Cylinder?.Marking;

        public LockchartAccessSide CylinderSide
        {
            get => _cylinderSide;
            set
            {
                if (_cylinderSide == value) return;
                _cylinderSide = value;
                Changed(nameof(CylinderSide));
                Changed(nameof(Side));
            }
        }

        public LockchartAccessSide Side => CylinderSide;
    }
}
