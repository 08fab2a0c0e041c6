/*
 * Holds a system's electronic keys as a list of serializable entries under an ElectronicKeys XML
 * root. GetData reads the keys of one system from the store and wraps each one in an
 * MBSectionElectronicKey. SaveData writes every entry back under a target system, then recomputes
 * the per-line and per-group key counts from what the store now holds.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections {    
    [XmlRoot( "ElectronicKeys" )]
    public class MBSectionElectronicKeys : MBDataPart {
        public MBSectionElectronicKeys() {
            ElectronicKeys = new List<MBSectionElectronicKey>();
        }
        #region Properties
        /// <summary>
        /// Each entry is serialized as a repeated ElectronicKey element directly under the root,
        /// with no wrapping list element.
        /// </summary>
        [XmlElement( "ElectronicKey" )]
        public List<MBSectionElectronicKey> ElectronicKeys { get; set; }
        #endregion
        /// <summary>
        /// Appends to ElectronicKeys without clearing it, so calling this twice on one instance
        /// lists each key twice.
        /// </summary>
        public void GetData( MBContext context, int idSystem ) {
            ObservableCollection<ElvoTor.DataModel.ElectronicKey> electronicKeys = ElectronicKeysTransceiver.GetElectronicKeysBySystem( idSystem );
            int electronicKeyCount = electronicKeys.Count;
            for ( int i = 0; i < electronicKeyCount; i++ ) {
                ElvoTor.DataModel.ElectronicKey electronicKey = electronicKeys[i];
                MBSectionElectronicKey item = new MBSectionElectronicKey();
                item.GetData( context, electronicKey );
                ElectronicKeys.Add( item );
            }
        }
        
        public void SaveData( MBContext context, int idSystem ) {
            int electronicKeyCount = ElectronicKeys.Count;
            for ( int i = 0; i < electronicKeyCount; i++ ) {
                ElectronicKeys[i].SaveData( context, idSystem );
            }

            // The counts below are read from the store after the entries above were saved, so they
            // include only the mechanical keys, groups and electronic keys already stored for
            // idSystem at this point.
            ObservableCollection<ElvoTor.DataModel.KeyLine> keyLines = ServiceLocator.Current.GetService<IKeyLinesTransceiver>().GetKeyLinesBySystem( idSystem );
            List<ElvoTor.DataModel.MechanicalKey> mechanicalKys = new List<ElvoTor.DataModel.MechanicalKey>( ServiceLocator.Current.GetService<IMechanicalKeysTransceiver>().GetMechanicalKeysBySystem( idSystem ) );
            List<ElvoTor.DataModel.KeyGroup> keyGroups = new List<ElvoTor.DataModel.KeyGroup>( ServiceLocator.Current.GetService<IKeyGroupsTransceiver>().GetKeyGroupsBySystem( idSystem ) );
            List<ElvoTor.DataModel.ElectronicKey> electronicKeys = new List<ElvoTor.DataModel.ElectronicKey>( ServiceLocator.Current.GetService<IElectronicKeysTransceiver>().GetElectronicKeysBySystem( idSystem ) );

            foreach ( ElvoTor.DataModel.KeyLine keyLine in keyLines ) {
                // Every key line of the system is rewritten, even if its counts do not change. Its
                // counts become the number of mechanical keys and key groups whose IDKeyLine
                // equals the line's ID.
                keyLine.MechanicalKeyQty = mechanicalKys.FindAll( p => p.IDKeyLine == keyLine.ID ).Count;
                keyLine.KeyGroupQty = keyGroups.FindAll( p => p.IDKeyLine == keyLine.ID ).Count;

                ServiceLocator.Current.GetService<IKeyLinesTransceiver>().UpdateKeyLine( keyLine );
            }

            foreach ( ElvoTor.DataModel.KeyGroup keyGroup in keyGroups ) {
                keyGroup.ElectronicKeyQty = electronicKeys.FindAll( p => {
                    return p.IDKeyGroup == keyGroup.ID && p.IDKeyLine == keyGroup.IDKeyLine;
                } ).Count;

                ServiceLocator.Current.GetService<IKeyGroupsTransceiver>().UpdateKeyGroup( keyGroup );
            }
        }
    }
}
