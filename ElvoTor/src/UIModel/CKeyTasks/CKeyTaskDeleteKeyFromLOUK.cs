/*
 * Carries the inputs of the delete-from-LOUK key task: a cylinder and an electronic key, each
 * named by an FCode, a group and a UID, all fixed at construction.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    public class CKeyTaskDeleteKeyFromLOUK : CKeyTaskData
    {
        /// <summary>
        /// The fields are the same as the add-to-LOUK task's, so consumers must go by the runtime
        /// type or the paired TaskType.
        /// </summary>
        public CKeyTaskDeleteKeyFromLOUK(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID) : base()
        {
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            ElectronicKeyFCode = electronicKeyFCode;
            ElectronicKeyGroup = electronicKeyGroup;
            ElectronicKeyUID = electronicKeyUID;
        }
        public CLIQAPIFCode CylinderFCode { get; private set; }
        public int CylinderGroup { get; private set; }
        public int CylinderUID { get; private set; }
        public CLIQAPIFCode ElectronicKeyFCode { get; private set; }
        public int ElectronicKeyGroup { get; private set; }
        public int ElectronicKeyUID { get; private set; }
    }
}
