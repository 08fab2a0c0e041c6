/*
 * Task payload with the same four fields as the audit-trail switch task: a cylinder's FCode, group
 * and UID, and a COptions byte array stored by reference.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    public class CKeyTaskSyncCOptions : CKeyTaskData
    {
        public CKeyTaskSyncCOptions(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, byte[] cylinderCOptions)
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
        /// The private setter only blocks reassigning the property; the array's bytes can still be
        /// changed through it.
        /// </summary>
        public byte[] CylinderCOptions { get; private set; }
    }
}
