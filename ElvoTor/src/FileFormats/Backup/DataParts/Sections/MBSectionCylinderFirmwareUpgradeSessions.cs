/*
 * Collects the upgrade sessions of one system into a list serialized as repeated
 * CylinderFirmwareUpgradeSession elements, each session carrying its own items. GetData reads the
 * sessions by system ID and builds one part per session, and each part in turn gathers its items.
 * SaveData restores the sessions in list order, each one followed by its items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using ElvoTor.FileFormats.Backup;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("CylinderFirmwareUpgradeSessions")]
    public class MBSectionCylinderFirmwareUpgradeSessions : MBDataPart
    {
        private List<MBSectionCylinderFirmwareUpgradeSession> mvarSessions;
        [XmlElement("CylinderFirmwareUpgradeSession")]
        public List<MBSectionCylinderFirmwareUpgradeSession> Sessions
        {
            get { return mvarSessions; }
            set { mvarSessions = value; }
        }

        public MBSectionCylinderFirmwareUpgradeSessions() : base()
        {
            this.mvarSessions = new List<MBSectionCylinderFirmwareUpgradeSession>();
        }

        /// <summary>
        /// Appends to Sessions without clearing it, so each call adds another copy of the system's
        /// sessions.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            System.Collections.ObjectModel.ObservableCollection<CylinderFirmwareUpgradeSession> sessions = CylinderFirmwareUpgradeSessionsTransceiver.GetCylinderFirmwareUpgradeSessionsBySystem(idSystem);
            int count = sessions.Count;
            for (int i = 0; i < count; i++)
            {
                CylinderFirmwareUpgradeSession session = sessions[i];

                MBSectionCylinderFirmwareUpgradeSession mbSession = new MBSectionCylinderFirmwareUpgradeSession();
                mbSession.GetData(context, session);

                this.Sessions.Add(mbSession);
            }
        }
        public void SaveData(MBContext context, int idSystem)
        {
            int count = this.Sessions.Count;
            for (int i = 0; i < count; i++)
            {
                // Every session is created under the same idSystem from the caller, whatever
                // system the backup came from.
                this.Sessions[i].SaveData(context, idSystem);
            }
        }
    }
}
