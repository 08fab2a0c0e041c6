/*
 * Copies one CKey to and from a flat set of properties for a backup. GetData reads a live CKey: it
 * stores its enum fields as bytes, turns its list sizes into a byte array and splits its firmware
 * version into three integers. SaveData does the reverse. It builds a new CKey under the caller's
 * system ID and hands it to CKeysTransceiver.CreateCKey. The constructor gives every field a
 * non-null default, so a section restored without GetData still has values to write.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.CKeys;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Types.CKeys;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionCKey : MBDataPart
    {
        public MBSectionCKey()
        {
            IDSystem = 0;
            ID = 0;
            Name = "";
            Marking = "";
            IDUser = 0;
            Type = 0;
            Status = 0;
            CLIQGroup = 0;
            CLIQUID = 0;
            Notes = "";
            ProgrammingMode = 0;
            IDHandOut = 0;
            IDHandIn = 0;
            StatusChangedNotes = "";
            // Unlike the other string fields, IDExternal starts from a resource value rather than
            // an empty string. A section that is never filled from a CKey still carries that value
            // into SaveData.
            IDExternal = Properties.Resources.NewWindowsForTaskKeyIDExternal;
            GroupSIDWrong = false;
            TotalMemorySize = 0;
            UpgradeCylinderFirmwaresMode = false;
            // Twelve zero bytes by default, so SaveData always has an array to pass to the
            // CKeyListSizes constructor.
            ListSizes = new byte[12];
            ASICVersion = 0;
            FirmwareVersionMajor = 0;
            FirmwareVersionMinor = 0;
            FirmwareVersionStamp = 0;
        }
        public int IDSystem { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public string Marking { get; set; }
        public int IDUser { get; set; }
        public byte Type { get; set; }
        public byte Status { get; set; }
        public int CLIQGroup { get; set; }
        public int CLIQUID { get; set; }
        public string Notes { get; set; }
        public byte ProgrammingMode { get; set; }
        public int IDHandOut { get; set; }
        public int IDHandIn { get; set; }
        public string StatusChangedNotes { get; set; }
        public string IDExternal { get; set; }
        public bool GroupSIDWrong { get; set; }
        public int TotalMemorySize { get; set; }
        public bool UpgradeCylinderFirmwaresMode { get; set; }
        public byte[] ListSizes { get; set; }
        public byte ASICVersion { get; set; }
        public int FirmwareVersionMajor { get; set; }
        public int FirmwareVersionMinor { get; set; }
        public int FirmwareVersionStamp { get; set; }
        /// <summary>
        /// The live CKey's enums are narrowed to bytes here and widened back to their enum types in
        /// SaveData.
        /// </summary>
        public void GetData(MBContext context, CKey cKey)
        {
            IDSystem = cKey.IDSystem;
            ID = cKey.ID;
            Name = cKey.Name;
            Marking = cKey.Marking;
            IDUser = cKey.IDUser;
            // The explicit byte cast keeps only the low 8 bits. Type, Status and ProgrammingMode
            // round-trip unchanged only for values 0 to 255.
            Type = (byte)cKey.Type;
            Status = (byte)cKey.Status;
            CLIQGroup = cKey.CLIQGroup;
            CLIQUID = cKey.CLIQUID;
            Notes = cKey.Notes;
            ProgrammingMode = (byte)cKey.ProgrammedMode;
            IDHandOut = cKey.IDHandOut;
            IDHandIn = cKey.IDHandIn;
            StatusChangedNotes = cKey.StatusChangedNotes;
            IDExternal = cKey.IDExternal;
            GroupSIDWrong = cKey.GroupSIDWrong;
            TotalMemorySize = cKey.TotalMemorySize;
            UpgradeCylinderFirmwaresMode = cKey.UpgradeCylinderFirmwaresMode;
            // GetBytes and the CKeyListSizes(byte[]) constructor in SaveData form the
            // encode/decode pair for the list sizes.
            ListSizes = cKey.ListSizes.GetBytes();
            ASICVersion = cKey.ASICVersion;
            // The version is kept as three separate integers and put back member by member in
            // SaveData.
            FirmwareVersionMajor = cKey.FirmwareVersion.Major;
            FirmwareVersionMinor = cKey.FirmwareVersion.Minor;
            FirmwareVersionStamp = cKey.FirmwareVersion.Stamp;
        }
        /// <summary>
        /// The stored IDSystem is ignored. The rebuilt key takes idSystem instead, so it is created
        /// under the system being restored into.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            var cKey = new CKey();
            cKey.IDSystem = idSystem;
            cKey.ID = ID;
            cKey.Name = Name;
            cKey.Marking = Marking;
            cKey.IDUser = IDUser;
            cKey.Type = (CKeyType)Type;
            cKey.Status = (CKeyStatus)Status;
            cKey.CLIQGroup = CLIQGroup;
            cKey.CLIQUID = CLIQUID;
            cKey.Notes = Notes;
            cKey.ProgrammedMode = (ElvoTor.CLIQApi.Types.CLIQAPIProgrammingMode)ProgrammingMode;
            cKey.IDHandOut = IDHandOut;
            cKey.IDHandIn = IDHandIn;
            cKey.StatusChangedNotes = StatusChangedNotes;
            cKey.IDExternal = IDExternal;
            cKey.GroupSIDWrong = GroupSIDWrong;
            cKey.TotalMemorySize = TotalMemorySize;
            cKey.UpgradeCylinderFirmwaresMode = UpgradeCylinderFirmwaresMode;
            cKey.ListSizes = new CKeyListSizes(ListSizes);
            cKey.ASICVersion = ASICVersion;
            // These lines set members on the FirmwareVersion object of the new CKey rather than
            // assigning a new version object.
            cKey.FirmwareVersion.Major = FirmwareVersionMajor;
            cKey.FirmwareVersion.Minor = FirmwareVersionMinor;
            cKey.FirmwareVersion.Stamp = FirmwareVersionStamp;
            // Called last, after every field is copied, so the CKey is created with the complete
            // data from the backup.
            CKeysTransceiver.CreateCKey(cKey);
        }
    }
}
