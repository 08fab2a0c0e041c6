/*
 * Collects every remote PD of one system into a list for the backup and recreates them on restore.
 * GetData fetches the PDs through RemotePDsTransceiver and wraps each in an MBSectionRemotePD.
 * SaveData passes the target system id to each element in list order.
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
    [XmlRoot("RemotePDs")]
    public class MBSectionRemotePDs : MBDataPart
    {
        private List<MBSectionRemotePD> _RemotePDs;

        public MBSectionRemotePDs()
        {
            this.RemotePDs = new List<MBSectionRemotePD>();
        }

        /// <summary>
        /// Each PD is written as a repeated RemotePD element under the root, with no wrapping list
        /// element.
        /// </summary>
        [XmlElement("RemotePD")]
        public List<MBSectionRemotePD> RemotePDs { get => _RemotePDs; set => _RemotePDs = value; }

        /// <summary>
        /// Appends without clearing the list, so running it twice on one instance duplicates every
        /// PD.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            ObservableCollection<RemotePD> remotePD = RemotePDsTransceiver.GetRemotePDsBySystem(idSystem);
            for (int i = 0, l = remotePD.Count; i < l; i++)
            {
                RemotePD nextRemotePD = remotePD[i];
                MBSectionRemotePD newRemotePD = new MBSectionRemotePD();
                newRemotePD.GetData(context, nextRemotePD);
                this.RemotePDs.Add(newRemotePD);
            }
        }

        /// <summary>
        /// Each PD is created in the given system, not in the system it was read from.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            for (int i = 0, l = this.RemotePDs.Count; i < l; i ++)
            {
                this.RemotePDs[i].SaveData(context, idSystem);
            }
        }
    }
}
