/*
 * Three immutable task payloads, each carrying the identifiers of one cylinder plus either a key
 * group or a single electronic key. The constructor sets every value once, and afterwards the
 * values can only be read, because each property has a private setter. The add and delete
 * key-group types hold the same five fields, and the delete-key type adds a UID for the key. No
 * type validates its inputs, so any int, including zero or a negative number, is stored as passed.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.UIModel.CKeyTasks
{
    /// <summary>
    /// The constructor argument order matters: the cylinder's FCode, group and UID come first, then
    /// the key group's FCode and group. Swapping the two int group arguments still compiles without
    /// error.
    /// </summary>
    public class CKeyTaskDeleteKeyGroupFromLOAK : CKeyTaskData
    {
        public CKeyTaskDeleteKeyGroupFromLOAK(
            CLIQAPIFCode cylinderFCode,
            int cylinderGroup,
            int cylinderUID,
            CLIQAPIFCode keyGroupFCode, 
            int keyGroupGroup)
        {
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            KeyGroupFCode = keyGroupFCode;
            KeyGroupGroup = keyGroupGroup;
        }

        public CLIQAPIFCode CylinderFCode { get; private set; }
        public int CylinderGroup { get; private set; }
        public int CylinderUID { get; private set; }
        public CLIQAPIFCode KeyGroupFCode { get; private set; }
        public int KeyGroupGroup { get; private set; }
    }

    public class CKeyTaskAddKeyGroupToLOAK : CKeyTaskData
    {
        public CKeyTaskAddKeyGroupToLOAK(
            CLIQAPIFCode cylinderFCode,
            int cylinderGroup,
            int cylinderUID,
            CLIQAPIFCode keyGroupFCode, 
            int keyGroupGroup)
        {
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            KeyGroupFCode = keyGroupFCode;
            KeyGroupGroup = keyGroupGroup;
        }

        public CLIQAPIFCode CylinderFCode { get; private set; }
        public int CylinderGroup { get; private set; }
        public int CylinderUID { get; private set; }
        public CLIQAPIFCode KeyGroupFCode { get; private set; }
        public int KeyGroupGroup { get; private set; }
    }

    /// <summary>
    /// Unlike the key-group tasks, this type identifies a single electronic key by FCode, group and
    /// UID rather than a whole key group.
    /// </summary>
    public class CKeyTaskDeleteKeyFromLOAK : CKeyTaskData
    {
        public CKeyTaskDeleteKeyFromLOAK(
            CLIQAPIFCode cylinderFCode,
            int cylinderGroup,
            int cylinderUID,
            CLIQAPIFCode electronicKeyFCode,
            int electronicKeyGroup,
            int electronicKeyUID)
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
