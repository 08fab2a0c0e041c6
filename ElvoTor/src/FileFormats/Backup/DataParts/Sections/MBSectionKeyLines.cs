/*
 * Holds a system's key lines as a list of serializable entries under a KeyLines XML root, each
 * written as a repeated KeyLine element. GetData reads the lines of one system from the store,
 * wraps each one in an MBSectionKeyLine and appends it. SaveData creates every entry, in list
 * order, in the store under the target system ID.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections {    
    [XmlRoot( "KeyLines" )]
    public class MBSectionKeyLines : MBDataPart {
        public MBSectionKeyLines() {
            KeyLines = new List<MBSectionKeyLine>();
        }
        #region Properties
        [XmlElement( "KeyLine" )]
        public List<MBSectionKeyLine> KeyLines { get; set; }
        #endregion
        /// <summary>
        /// Appends without clearing the list, so a second call duplicates every entry.
        /// </summary>
        public void GetData( MBContext context, int idSystem ) {
            ObservableCollection<ElvoTor.DataModel.KeyLine> keyLines = KeyLinesTransceiver.GetKeyLinesBySystem( idSystem );
            int keyLineCount = keyLines.Count;
            for ( int i = 0; i < keyLineCount; i++ ) {
                ElvoTor.DataModel.KeyLine keyLine = keyLines[i];
                MBSectionKeyLine item = new MBSectionKeyLine();
                item.GetData( context, keyLine );
                KeyLines.Add( item );
            }
        }
        public void SaveData( MBContext context, int idSystem ) {
            int keyLineCount = KeyLines.Count;
            for ( int i = 0; i < keyLineCount; i++ ) {
                KeyLines[i].SaveData( context, idSystem );
            }
        }
    }
}
