using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lists;
using ElvoTor.Utils.DependencyInjection;
using System.Windows.Input;

namespace ElvoTor.DataModel.Lists.CylinderList
{
    /// <summary>
    /// Adapter for acting between cylinders and cylinder groups in the same GridView
    /// </summary>
    public class CylinderListItemAdapter : SystemIndexedEntity<CylinderListItemID>
    {
        #region Private Properties

        /// <summary>
        /// Status, type and position are readonly and never assigned here, so on a base instance
        /// they keep their default values. Derived adapters override the getters instead.
        /// </summary>
        private readonly CylinderStatus cylinderStatus;
        private readonly CylinderListItemTypeType cylinderType;
        private readonly int position;

        /// <summary>
        /// String fields start empty rather than null, so a bare adapter binds empty text.
        /// </summary>
        private string name = "";
        private string secondName = "";
        private string marking = "";
        private string altMarking = "";
        /// <summary>
        /// This field is used only by the base property; the group adapter overrides NodeState with
        /// its own field and notification.
        /// </summary>
        private ListNodeState nodeState;
        private ICommand clickNodeCommand;
        private string color = "";
        private string lengthA = "";
        private string lengthB = "";
        private string articleNumber = "";
        private int accessesIndex;

        #endregion

        #region Constructor

        /// <summary>
        /// Parameterless cylinder list item adapter constructor
        /// </summary>
        public CylinderListItemAdapter()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Property which represents name in the GridView row.
        /// </summary>
        public virtual string Name
        {
            // The base properties only store values; they do no saving and raise no notification.
            // Overrides add both.
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Property which represents second name in the GridView row.
        /// </summary>
        public virtual string SecondName
        {
            get
            {
                return secondName;
            }
            set
            {
                secondName = value;
            }
        }

        /// <summary>
        /// Property which represents marking (SVG type) in the GridView row.
        /// </summary>
        public virtual string Marking
        {
            get
            {
                return marking;
            }
            set
            {
                marking = value;
            }
        }

        /// <summary>
        /// Property which represents alt marking (description) in the gridView row.
        /// </summary>
        public virtual string AltMarking
        {
            get
            {
                return altMarking;
            }
            set
            {
                altMarking = value;
            }
        }

        /// <summary>
        /// Property which represents cylinder status in the GridView row.
        /// </summary>
        public virtual CylinderStatus Status
        {
            get
            {
                return cylinderStatus;
            }
        }

        /// <summary>
        /// Property which checks type of cylinder in the GridView row.
        /// </summary>
        public virtual CylinderListItemTypeType Type
        {
            get
            {
                return cylinderType;
            }
        }

        /// <summary>
        /// Property which checks color of cylinder in the GridView row.
        /// </summary>
        public virtual string Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        /// <summary>
        /// Property which checks length A of cylinder in the GridView row.
        /// </summary>
        public virtual string LengthA
        {
            get
            {
                return lengthA;
            }
            set
            {
                lengthA = value;
            }
        }

        /// <summary>
        /// Property which checks length B of cylinder in the GridView row.
        /// </summary>
        public virtual string LengthB
        {
            get
            {
                return lengthB;
            }
            set
            {
                lengthB = value;
            }
        }

        /// <summary>
        /// Property which checks article number of cylinder in the GridView row.
        /// </summary>
        public virtual string ArticleNumber
        {
            get
            {
                return articleNumber;
            }
            set
            {
                articleNumber = value;
            }
        }

        /// <summary>
        /// Property which gets the position of the adapter. Only gets because
        /// position is implicitly configured by the task in the core.
        /// </summary>
        public virtual int Position
        {
            get
            {
                return position;
            }
        }

        /// <summary>
        /// Property that gets and sets state of the node.
        /// </summary>
        public virtual ListNodeState NodeState
        {
            get
            {
                return nodeState;
            }
            // Base setter has no change notification, so a bare adapter does not refresh a bound
            // view.
            set
            {
                nodeState = value;
            }
        }

        /// <summary>
        /// Property that gets and sets clickNodeCommand
        /// </summary>
        public virtual ICommand ClickNodeCommand
        {
            get
            {
                return clickNodeCommand;
            }
            set
            {
                clickNodeCommand = value;
            }
        }

        /// <summary>
        /// Property that returns accessesIndex of cylinder or cylinder group, and it
        /// enables me to filter them faster.
        /// </summary>
        public virtual int AccessesIndex
        {
            // Overridden in the cylinder and group adapters as get-only, which reads from the
            // entity. The setter therefore only affects bare adapters.
            get
            {
                return accessesIndex;
            }
            set
            {
                accessesIndex = value;
            }
        }

        #endregion
    }
}
