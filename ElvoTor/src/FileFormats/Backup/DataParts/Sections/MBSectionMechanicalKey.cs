/*
 * Carries one mechanical key as a flat, serializable record: GetData copies a stored mechanical
 * key into it, and SaveData builds a new mechanical key from it and creates it in the store under
 * a given system. The links to key line, holder, hand-out and hand-in are plain integer IDs,
 * copied in both directions without any lookup. Apart from IDExternal, every field starts at zero
 * or an empty string, which is what an element missing from the XML reads back as.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections {    
    public class MBSectionMechanicalKey : MBDataPart {
        public MBSectionMechanicalKey() {
            IDSystem = 0;
            ID = 0;
            IDExternal = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(75196);
            IDKeyLine = 0;
            Name = "";
            Marking = "";
            AltMarking = "";
            IDKeyHolder = 0;
            IDHandOut = 0;
            Notes = "";
            CreationMode = 0;
            Status = 0;
            IDHandIn = 0;
            StatusChangedNotes = "";
        }
        #region Properties
        public int IDSystem { get; set; }
        public int ID { get; set; }
        public string IDExternal { get; set; }
        public int IDKeyLine { get; set; }
        public string Name { get; set; }
        public string Marking { get; set; }
        public string AltMarking { get; set; }
        public int IDKeyHolder { get; set; }
        public int IDHandOut { get; set; }
        public string Notes { get; set; }
        public byte CreationMode { get; set; }
        public byte Status { get; set; }
        public int IDHandIn { get; set; }
        public string StatusChangedNotes { get; set; }
        #endregion
        public void GetData( MBContext context, ElvoTor.DataModel.MechanicalKey mechanicalKey ) {
            IDSystem = mechanicalKey.IDSystem;
            ID = mechanicalKey.ID;
            IDExternal = mechanicalKey.IDExternal;
            IDKeyLine = mechanicalKey.IDKeyLine;
            Name = mechanicalKey.Name;
            Marking = mechanicalKey.Marking;
            AltMarking = mechanicalKey.AltMarking;
            IDKeyHolder = mechanicalKey.IDKeyHolder;
            IDHandOut = mechanicalKey.IDHandOut;
            Notes = mechanicalKey.Notes;
            // Both enums are narrowed to bytes here and widened back in SaveData, so only values
            // from 0 to 255 round-trip unchanged.
            CreationMode = (byte) mechanicalKey.CreationMode;
            Status = (byte) mechanicalKey.Status;
            IDHandIn = mechanicalKey.IDHandIn;
            StatusChangedNotes = mechanicalKey.StatusChangedNotes;
        }
        /// <summary>
        /// ID is kept from the backup while the system comes from idSystem. This lets
        /// MBSectionMechanicalKeys.SaveData set the system's next mechanical key ID from the
        /// highest restored ID.
        /// </summary>
        public void SaveData( MBContext context, int idSystem ) {
            ElvoTor.DataModel.MechanicalKey mechanicalKey = new ElvoTor.DataModel.MechanicalKey();
            mechanicalKey.IDSystem = idSystem;
            mechanicalKey.ID = ID;
            mechanicalKey.IDExternal = IDExternal;
            // These link IDs are written back unchanged, so they point to the right records only
            // if key lines, holders and hand-outs also keep their backed-up IDs.
            mechanicalKey.IDKeyLine = IDKeyLine;
            mechanicalKey.Name = Name;
            mechanicalKey.Marking = Marking;
            mechanicalKey.AltMarking = AltMarking;
            mechanicalKey.IDKeyHolder = IDKeyHolder;
            mechanicalKey.IDHandOut = IDHandOut;
            mechanicalKey.Notes = Notes;
            mechanicalKey.CreationMode = (ElvoTor.Types.Keys.KeyCreationMode) CreationMode;
            mechanicalKey.Status = (ElvoTor.Types.Keys.KeyStatus) Status;
            mechanicalKey.IDHandIn = IDHandIn;
            mechanicalKey.StatusChangedNotes = StatusChangedNotes;
            
            MechanicalKeysTransceiver.CreateMechanicalKey( mechanicalKey );
        }
    }
}
