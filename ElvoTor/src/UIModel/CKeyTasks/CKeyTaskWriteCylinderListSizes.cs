/*
 * Task payload for writing list sizes to one cylinder. It bundles the cylinder's FCode, group and
 * UID with a CLIQAPIWriteCylinderListSizes object and an int ASIC version, all fixed at
 * construction.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    public class CKeyTaskWriteCylinderListSizes : CKeyTaskData
    {
        public CKeyTaskWriteCylinderListSizes(
            CLIQAPIFCode cylinderFCode,
            int cylinderGroup, 
            int cylinderUID, 
            CLIQAPIWriteCylinderListSizes cylinderListSizes,
            int cylinderAsicVersion)
        {
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            CylinderListSizes = cylinderListSizes;
            CylinderAsicVersion = cylinderAsicVersion;
        }

        public CLIQAPIFCode CylinderFCode { get; private set; }
        public int CylinderGroup { get; private set; }
        public int CylinderUID { get; private set; }
        /// <summary>
        /// The object reference is kept as given, so later changes the caller makes to that object
        /// show through.
        /// </summary>
        public CLIQAPIWriteCylinderListSizes CylinderListSizes { get; private set; }
        /// <summary>
        /// Passed alongside the list sizes as a plain int; nothing here checks it against them.
        /// </summary>
        public int CylinderAsicVersion { get; private set; }
    }
}
