/*
 * Holds a system's key groups as a list of serializable entries under a KeyGroups XML root, each
 * written as a repeated KeyGroup element. GetData reads the groups of one system from the store,
 * wraps each one in an MBSectionKeyGroup and appends it. SaveData passes every entry, in list
 * order, to its own SaveData with the target system ID.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections {    
    [XmlRoot( "KeyGroups" )]
    public class MBSectionKeyGroups : MBDataPart {
        public MBSectionKeyGroups() {
            KeyGroups = new List<MBSectionKeyGroup>();
        }
        #region Properties
        [XmlElement( "KeyGroup" )]
        public List<MBSectionKeyGroup> KeyGroups { get; set; }
        #endregion
        /// <summary>
        /// Appends without clearing the list, so a second call duplicates every entry.
        /// </summary>
        public void GetData( MBContext context, int idSystem ) {
            ObservableCollection<ElvoTor.DataModel.KeyGroup> keyGroups = KeyGroupsTransceiver.GetKeyGroupsBySystem( idSystem );
            int keyGroupCount = keyGroups.Count;
            for ( int i = 0; i < keyGroupCount; i++ ) {
                ElvoTor.DataModel.KeyGroup keyGroup = keyGroups[i];
                MBSectionKeyGroup item = new MBSectionKeyGroup();
                item.GetData( context, keyGroup );
                KeyGroups.Add( item );
            }
        }
        public void SaveData( MBContext context, int idSystem ) {
            int keyGroupCount = KeyGroups.Count;
            for ( int i = 0; i < keyGroupCount; i++ ) {
                KeyGroups[i].SaveData( context, idSystem );
            }
        }
    }
}
