/*
 * Carries one key line as a flat, serializable record: GetData copies a stored key line into it,
 * and SaveData builds a new key line from it and creates it in the store under a given system.
 * Apart from IDExternal, every field starts at zero or an empty string, so an element missing from
 * the XML reads back with those values.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections {    
    public class MBSectionKeyLine : MBDataPart {
        public MBSectionKeyLine() {
            IDSystem = 0;
            ID = 0;
            IDExternal = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(75196);
            Name = "";
            Marking = "";
            AltMarking = "";
            MechanicalKeyQty = 0;
            KeyGroupQty = 0;
            Notes = "";
            CreationMode = 0;
            Status = 0;
            LinePosition = 0;
        }
        #region Properties
        public int IDSystem { get; set; }
        public int ID { get; set; }
        public string IDExternal { get; set; }
        public string Name { get; set; }
        public string Marking { get; set; }
        public string AltMarking { get; set; }
        public int MechanicalKeyQty { get; set; }
        public int KeyGroupQty { get; set; }
        public string Notes { get; set; }
        public byte CreationMode { get; set; }
        public byte Status { get; set; }
        public int LinePosition { get; set; }
        #endregion
        public void GetData( MBContext context, ElvoTor.DataModel.KeyLine keyLine ) {
            IDSystem = keyLine.IDSystem;
            ID = keyLine.ID;
            IDExternal = keyLine.IDExternal;
            Name = keyLine.Name;
            Marking = keyLine.Marking;
            AltMarking = keyLine.AltMarking;
            MechanicalKeyQty = keyLine.MechanicalKeyQty;
            KeyGroupQty = keyLine.KeyGroupQty;
            Notes = keyLine.Notes;
            // Both enums are narrowed to bytes here and widened back in SaveData, so only values
            // from 0 to 255 survive the round trip unchanged.
            CreationMode = (byte) keyLine.CreationMode;
            Status = (byte) keyLine.Status;
            LinePosition = keyLine.LinePosition;
        }
        /// <summary>
        /// The record goes into the system given by idSystem rather than the stored IDSystem, while
        /// ID is kept, so a line restored into another system keeps its backed-up ID.
        /// </summary>
        public void SaveData( MBContext context, int idSystem ) {
            ElvoTor.DataModel.KeyLine keyLine = new ElvoTor.DataModel.KeyLine();
            keyLine.IDSystem = idSystem;
            keyLine.ID = ID;
            keyLine.IDExternal = IDExternal;
            keyLine.Name = Name;
            keyLine.Marking = Marking;
            keyLine.AltMarking = AltMarking;
            // These counts are restored as saved, but MBSectionElectronicKeys.SaveData recomputes
            // them from the store when it runs.
            keyLine.MechanicalKeyQty = MechanicalKeyQty;
            keyLine.KeyGroupQty = KeyGroupQty;
            keyLine.Notes = Notes;
            keyLine.CreationMode = (ElvoTor.Types.Keys.KeyCreationMode) CreationMode;
            keyLine.Status = (ElvoTor.Types.Keys.KeyStatus) Status;
            keyLine.LinePosition = LinePosition;

            KeyLinesTransceiver.CreateKeyLine( keyLine );
        }
    }
}
