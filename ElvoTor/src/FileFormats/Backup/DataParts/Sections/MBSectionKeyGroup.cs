/*
 * Mirrors one key group for the backup, with the enum fields CLIQFCode and Status carried as
 * bytes. GetData copies a KeyGroup into these properties field by field. SaveData builds a new
 * KeyGroup from them, converts the bytes back to their enums, and stores it through
 * KeyGroupsTransceiver under the system ID it is given.
 */
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using ElvoTor.DataModel;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.Keys;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionKeyGroup : MBDataPart
    {
        public MBSectionKeyGroup()
        {
            IDSystem = default;
            ID = default;
            // Unlike Name and Notes, IDExternal gets its start value from a call rather than an
            // empty literal; GetData replaces it with the group's own value.
            IDExternal = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(75196);
            IDKeyLine = default;
            Name = "";
            ElectronicKeyQty = default;
            Notes = "";
            CLIQGroup = default;
            CLIQFCode = default;
            Status = default;
            // GroupPosition is not set here, so it stays 0 until GetData or deserialization fills
            // it.
            GroupSIDWrong = false;
        }

        public int IDSystem { get; set; }

        public int ID { get; set; }

        public string IDExternal { get; set; }

        public int IDKeyLine { get; set; }

        public string Name { get; set; }

        public int ElectronicKeyQty { get; set; }

        public string Notes { get; set; }

        public int CLIQGroup { get; set; }

        public byte CLIQFCode { get; set; }

        public byte Status { get; set; }

        public bool GroupSIDWrong { get; set; }

        public int GroupPosition { get; set; }

        public void GetData(MBContext context, KeyGroup keyGroup)
        {
            IDSystem = keyGroup.IDSystem;
            ID = keyGroup.ID;
            IDExternal = keyGroup.IDExternal;
            IDKeyLine = keyGroup.IDKeyLine;
            Name = keyGroup.Name;
            ElectronicKeyQty = keyGroup.ElectronicKeyQty;
            Notes = keyGroup.Notes;
            CLIQGroup = keyGroup.CLIQGroup;
            // Narrowing to byte keeps values 0 to 255; SaveData casts back without checking that
            // the value names a defined member.
            CLIQFCode = (byte)keyGroup.CLIQFCode;
            Status = (byte)keyGroup.Status;
            GroupSIDWrong = keyGroup.GroupSIDWrong;
            GroupPosition = keyGroup.GroupPosition;
        }

        public void SaveData(MBContext context, int idSystem)
        {
            var keyGroup = new KeyGroup();
            // The caller's idSystem replaces the stored IDSystem, while ID, IDKeyLine and
            // ElectronicKeyQty are copied as read.
            keyGroup.IDSystem = idSystem;
            keyGroup.ID = ID;
            keyGroup.IDExternal = IDExternal;
            keyGroup.IDKeyLine = IDKeyLine;
            keyGroup.Name = Name;
            keyGroup.ElectronicKeyQty = ElectronicKeyQty;
            keyGroup.Notes = Notes;
            keyGroup.CLIQGroup = CLIQGroup;
            keyGroup.CLIQFCode = (CLIQAPIFCode)CLIQFCode;
            keyGroup.Status = (KeyStatus)Status;
            keyGroup.GroupSIDWrong = GroupSIDWrong;
            keyGroup.GroupPosition = GroupPosition;
            KeyGroupsTransceiver.CreateKeyGroup(keyGroup);
        }
    }
}
