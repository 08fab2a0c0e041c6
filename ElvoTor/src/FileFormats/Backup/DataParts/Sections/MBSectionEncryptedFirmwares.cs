/*
 * Copies one system's encrypted firmware records into a serializable list for a backup and writes
 * them back on restore. GetData asks EncryptedFirmwaresTransceiver for the system's firmwares and
 * wraps each in an MBSectionEncryptedFirmware, and SaveData hands each stored element the target
 * system id so it can store itself.
 */
#region Using Section
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.FileFormats.Backup.DataParts.Base;
#endregion

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("EncryptedFirmwares")]
    public class MBSectionEncryptedFirmwares : MBDataPart
    {
        private List<MBSectionEncryptedFirmware> _EncryptedFirmwares;

        public MBSectionEncryptedFirmwares()
        {
            // Starting with an empty list lets GetData append at once and lets SaveData loop over
            // nothing when the backup held no firmwares.
            this.EncryptedFirmwares = new List<MBSectionEncryptedFirmware>();
        }

        /// <summary>
        /// Each item is written as a repeated EncryptedFirmware element directly under the root,
        /// with no wrapping list element.
        /// </summary>
        [XmlElement("EncryptedFirmware")]
        public List<MBSectionEncryptedFirmware> EncryptedFirmwares { get => _EncryptedFirmwares; set => _EncryptedFirmwares = value; }

        /// <summary>
        /// Appends to the existing list without clearing it, so a second call on the same instance
        /// adds every firmware again.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            ObservableCollection<EncryptedFirmware> encryptedFirmware = EncryptedFirmwaresTransceiver.GetEncryptedFirmwaresBySystem(idSystem);
            for (int i = 0, l = encryptedFirmware.Count; i < l; i++)
            {
                EncryptedFirmware nextEncryptedFirmware = encryptedFirmware[i];
                MBSectionEncryptedFirmware newEncryptedFw = new MBSectionEncryptedFirmware();
                newEncryptedFw.GetData(context, nextEncryptedFirmware);
                this.EncryptedFirmwares.Add(newEncryptedFw);
            }
        }

        /// <summary>
        /// Items are restored one by one in list order, each into the given system.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            for (int i = 0, l = this.EncryptedFirmwares.Count; i < l; i ++)
            {
                this.EncryptedFirmwares[i].SaveData(context, idSystem);
            }
        }
    }
}
