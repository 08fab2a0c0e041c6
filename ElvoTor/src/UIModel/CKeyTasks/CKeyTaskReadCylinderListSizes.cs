/*
 * Task payload identifying one cylinder by FCode, group and UID for a read of its list sizes. It
 * has the same shape as the COptions read task, with every value set once in the constructor.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    public class CKeyTaskReadCylinderListSizes : CKeyTaskData
    {
        public CKeyTaskReadCylinderListSizes(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID)
        {
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
        }

        public CLIQAPIFCode CylinderFCode { get; private set; }
        public int CylinderGroup { get; private set; }
        public int CylinderUID { get; private set; }
    }
}
