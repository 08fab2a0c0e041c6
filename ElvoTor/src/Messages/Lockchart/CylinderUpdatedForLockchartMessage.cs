/*
 * Carries an updated Cylinder with the IDs of its previous and new cylinder groups, so receivers
 * can reach both groups from one message.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    public class CylinderUpdatedForLockchartMessage : MessageBase
    {
        public CylinderUpdatedForLockchartMessage(Cylinder cylinder, int idOldCylinderGroup, int idNewCylinderGroup) : base()
        {
            Cylinder = cylinder;
            IDOldCylinderGroup = idOldCylinderGroup;
            IDNewCylinderGroup = idNewCylinderGroup;
        }

        #region Properties

        /// <summary>
        /// Internal setters let only same-assembly code change these after construction; equal old
        /// and new IDs are stored without any check.
        /// </summary>
        public Cylinder Cylinder { get; internal set; }
        public int IDOldCylinderGroup { get; internal set; }
        public int IDNewCylinderGroup { get; internal set; }

        #endregion Properties
    }
}
