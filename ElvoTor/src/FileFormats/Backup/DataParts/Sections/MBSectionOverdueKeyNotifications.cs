/*
 * Backs up the overdue-key notifications of one system as MBSectionOverdueKeyNotification entries
 * and restores them. GetData queries them by system ID, lets each new entry copy one notification,
 * and appends it. SaveData passes the target system ID to each stored entry in list order.
 */
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("OverdueKeyNotifications")]
    public class MBSectionOverdueKeyNotifications : MBDataPart
    {
        public MBSectionOverdueKeyNotifications() : base()
        {
            OverdueKeyNotifications = new List<MBSectionOverdueKeyNotification>();
        }

        /// <summary>
        /// XmlElement with no wrapper writes each entry as a repeated OverdueKeyNotification
        /// element directly under the OverdueKeyNotifications root.
        /// </summary>
        [XmlElement("OverdueKeyNotification")]
        public List<MBSectionOverdueKeyNotification> OverdueKeyNotifications { get; set; }

        /// <summary>
        /// Existing entries are kept, and each call adds to them.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            var overdueKeyNotifications = OverdueKeyNotificationsTransceiver.GetOverdueKeysNotificationsBySystem(idSystem);
            for (int i = 0, loopTo = overdueKeyNotifications.Count - 1; i <= loopTo; i++)
            {
                var origOverdueKeyNotification = overdueKeyNotifications[i];
                var overdueKeyNotification = new MBSectionOverdueKeyNotification();
                overdueKeyNotification.GetData(context, origOverdueKeyNotification);
                OverdueKeyNotifications.Add(overdueKeyNotification);
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            for (int i = 0, loopTo = OverdueKeyNotifications.Count - 1; i <= loopTo; i++)
                OverdueKeyNotifications[i].SaveData(context, idSystem);
        }
    }
}
