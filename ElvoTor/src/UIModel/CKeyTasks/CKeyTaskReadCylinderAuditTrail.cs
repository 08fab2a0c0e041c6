/*
 * Task payload for reading a cylinder's audit trail, holding the cylinder's FCode, group and UID
 * plus NumberAudits, all fixed by the constructor.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    public class CKeyTaskReadCylinderAuditTrail : CKeyTaskData
    {
        public CKeyTaskReadCylinderAuditTrail(
            CLIQAPIFCode cylinderFCode, 
            int cylinderGroup, 
            int cylinderUID, 
            int numberAudits)
        {
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            NumberAudits = numberAudits;
        }

        public CLIQAPIFCode CylinderFCode { get; private set; }
        public int CylinderGroup { get; private set; }
        public int CylinderUID { get; private set; }
        /// <summary>
        /// Stored exactly as passed with no range check, so a zero or negative count reaches
        /// whatever consumes the task.
        /// </summary>
        public int NumberAudits { get; private set; }
    }
}
