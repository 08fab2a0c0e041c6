/*
 * Task payload pairing a cylinder's FCode, group and UID with a COptions byte array, all set once
 * by the constructor.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    public class CKeyTaskSwitchAuditTrail : CKeyTaskData
    {
        public CKeyTaskSwitchAuditTrail(
            CLIQAPIFCode cylinderFCode, 
            int cylinderGroup, 
            int cylinderUID, 
            byte[] cylinderCOptions)
        {
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            CylinderCOptions = cylinderCOptions;
        }

        public CLIQAPIFCode CylinderFCode { get; private set; }
        public int CylinderGroup { get; private set; }
        public int CylinderUID { get; private set; }
        /// <summary>
        /// Holds the caller's array reference, not a copy, so edits made to that array after
        /// construction show up here; a null array is also accepted.
        /// </summary>
        public byte[] CylinderCOptions { get; private set; }
    }
}
