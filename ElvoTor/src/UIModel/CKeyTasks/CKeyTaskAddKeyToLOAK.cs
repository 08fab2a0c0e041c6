/*
 * Carries the inputs of the add-to-LOAK key task: a cylinder and an electronic key, each named by
 * an FCode, a group and a UID. The values are fixed at construction.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    public class CKeyTaskAddKeyToLOAK : CKeyTaskData
    {
        /// <summary>
        /// Values are stored as given; no group or UID range is checked here.
        /// </summary>
        public CKeyTaskAddKeyToLOAK(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID) : base()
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
