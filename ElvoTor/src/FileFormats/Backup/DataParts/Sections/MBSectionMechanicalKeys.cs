/*
 * Holds a system's mechanical keys as a list of serializable entries under a MechanicalKeys XML
 * root, each written as a repeated MechanicalKey element. GetData wraps and appends every
 * mechanical key of one system. SaveData creates every entry under the target system, then moves
 * that system's next mechanical key ID past the highest ID now stored.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections {    
    [XmlRoot( "MechanicalKeys" )]
    public class MBSectionMechanicalKeys : MBDataPart {
        public MBSectionMechanicalKeys() {
            MechanicalKeys = new List<MBSectionMechanicalKey>();
        }
        #region Properties
        [XmlElement( "MechanicalKey" )]
        public List<MBSectionMechanicalKey> MechanicalKeys { get; set; }
        #endregion
        /// <summary>
        /// Appends without clearing the list, so a second call duplicates every entry.
        /// </summary>
        public void GetData( MBContext context, int idSystem ) {
            ObservableCollection<ElvoTor.DataModel.MechanicalKey> mechanicalKeys = MechanicalKeysTransceiver.GetMechanicalKeysBySystem( idSystem );
            int mechanicalKeyCount = mechanicalKeys.Count;
            for ( int i = 0; i < mechanicalKeyCount; i++ ) {
                ElvoTor.DataModel.MechanicalKey mechanicalKey = mechanicalKeys[i];
                MBSectionMechanicalKey item = new MBSectionMechanicalKey();
                item.GetData( context, mechanicalKey );
                MechanicalKeys.Add( item );
            }
        }
        public void SaveData( MBContext context, int idSystem ) {
            int mechanicalKeyCount = MechanicalKeys.Count;
            for ( int i = 0; i < mechanicalKeyCount; i++ ) {
                MechanicalKeys[i].SaveData( context, idSystem );
            }

            // When nothing was restored, the system's counter is left untouched.
            if ( mechanicalKeyCount > 0 ) {
                // The list holds every mechanical key of the system, not only the restored ones,
                // sorted by ID so the last item has the highest; with IDs 4, 9 and 7 the next ID
                // becomes 10.
                List<ElvoTor.DataModel.MechanicalKey> mechanicalKeys = MechanicalKeysTransceiver.GetMechanicalKeysBySystem( idSystem ).ToList().OrderBy( p => p.ID ).ToList();

                ElvoTor.DataModel.SystemCounters systemCounters = SystemCountersTransceiver.GetSystemCountersBySystem( idSystem );
                systemCounters.NextIDMechanicalKey = mechanicalKeys[mechanicalKeys.Count - 1].ID + 1;
                SystemCountersTransceiver.UpdateSystemCounters( systemCounters );
            }
        }
    }
}
