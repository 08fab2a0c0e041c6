/*
 * Exports the overdue-employee notifications of one system to a list of
 * MBSectionOverdueEmployeeNotification entries, and recreates them on restore. GetData fetches the
 * notifications for the system ID and turns each into a new entry appended to the list. SaveData
 * walks the list in order and lets each entry save itself for the given system.
 */
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("OverdueEmployeeNotifications")]
    public class MBSectionOverdueEmployeeNotifications : MBDataPart
    {
        public MBSectionOverdueEmployeeNotifications() : base()
        {
            // Starting with an empty list lets SaveData run on a section that held no
            // notifications: the loop bound becomes -1 and nothing is saved.
            OverdueEmployeeNotifications = new List<MBSectionOverdueEmployeeNotification>();
        }

        [XmlElement("OverdueEmployeeNotification")]
        public List<MBSectionOverdueEmployeeNotification> OverdueEmployeeNotifications { get; set; }

        public void GetData(MBContext context, int idSystem)
        {
            var overdueEmployeeNotifications = OverdueEmployeeNotificationsTransceiver.GetOverdueEmployeesNotifications(idSystem);
            for (int i = 0, loopTo = overdueEmployeeNotifications.Count - 1; i <= loopTo; i++)
            {
                var origOverdueEmployeeNotification = overdueEmployeeNotifications[i];
                var overdueEmployeeNotification = new MBSectionOverdueEmployeeNotification();
                overdueEmployeeNotification.GetData(context, origOverdueEmployeeNotification);
                OverdueEmployeeNotifications.Add(overdueEmployeeNotification);
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            for (int i = 0, loopTo = OverdueEmployeeNotifications.Count - 1; i <= loopTo; i++)
                OverdueEmployeeNotifications[i].SaveData(context, idSystem);
        }
    }
}
