/*
 * Wraps the list of items belonging to one upgrade session so that each item serializes as a
 * repeated CylinderFirmwareUpgradeSessionItem element. GetData looks up the stored items by the
 * session's system and ID and appends one part per item; SaveData restores the parts in list
 * order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using ElvoTor.FileFormats.Backup;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("CylinderFirmwareUpgradeSessionItems")]
    public class MBSectionCylinderFirmwareUpgradeSessionItems : MBDataPart
    {
        /// <summary>
        /// Starts empty in the constructor; GetData appends without clearing, so calling it twice
        /// on one instance lists every item twice.
        /// </summary>
        private List<MBSectionCylinderFirmwareUpgradeSessionItem> mvarSessionItems;
        [XmlElement("CylinderFirmwareUpgradeSessionItem")]
        public List<MBSectionCylinderFirmwareUpgradeSessionItem> SessionItems
        {
            get { return mvarSessionItems; }
            set { mvarSessionItems = value; }
        }

        public MBSectionCylinderFirmwareUpgradeSessionItems() : base()
        {
            this.mvarSessionItems = new List<MBSectionCylinderFirmwareUpgradeSessionItem>();
        }

        public void GetData(MBContext context, CylinderFirmwareUpgradeSession session)
        {
            System.Collections.ObjectModel.ObservableCollection<CylinderFirmwareUpgradeSessionItem> sessionItems;

            sessionItems = CylinderFirmwareUpgradeSessionItemsTransceiver.GetCylinderFirmwareUpgradeSessionItemsBySession(session.IDSystem, session.ID);
            // The count is read once before the loop; with no stored items the loop does not run
            // and the list stays empty.
            int count = sessionItems.Count;
            for (int i = 0; i < count; i++)
            {
                CylinderFirmwareUpgradeSessionItem sessionItem = sessionItems[i];

                MBSectionCylinderFirmwareUpgradeSessionItem mbSessionItem = new MBSectionCylinderFirmwareUpgradeSessionItem();
                mbSessionItem.GetData(context, sessionItem);

                this.SessionItems.Add(mbSessionItem);
            }
        }
        /// <summary>
        /// The session argument is not used; each item restores with the IDSession it carries,
        /// under the context's NewSystemID.
        /// </summary>
        public void SaveData(MBContext context, CylinderFirmwareUpgradeSession session)
        {
            int count = this.SessionItems.Count;
            for (int i = 0; i < count; i++)
            {
                this.SessionItems[i].SaveData(context);
            }
        }
    }
}
