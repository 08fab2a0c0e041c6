/*
 * Converts several kinds of records between data-model objects and XML-serializable backup
 * sections, and back again. Each single-record section pairs two methods. GetData copies a live
 * object's fields into plain int, byte and string properties, with timestamps formatted as text.
 * SaveData builds a new data-model object from those properties and passes it to the matching
 * transceiver's create call. The list sections fetch every record of one system through a
 * transceiver and wrap each record in a single-record section; on restore they call each item's
 * SaveData in list order, using the system id the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using System.Windows;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Xml.Serialization;
using ElvoTor.DataModel.Notifications;
using ElvoTor.Types.Notifications;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Backs up one CKeyTask as a system id, a job id and a task mark. Unlike the other sections,
    /// its SaveData takes the target Job rather than a bare system id.
    /// </summary>
    public class MBSectionCKeyTask : MBDataPart
    {
        public MBSectionCKeyTask()
        {
            IDSystem = 0;
            IDJob = 0;
            TaskMark = 0;
        }

        public int IDSystem { get; set; }

        public int IDJob { get; set; }

        public int TaskMark { get; set; }

        public void GetData(
            MBContext context,
            CKeyTask cKeyTask)
        {
            IDSystem = cKeyTask.IDSystem;

            // The job id comes from the task's composite ID, not from a flat property on the task.
            IDJob = cKeyTask.ID.IDJob;
            TaskMark = cKeyTask.TaskMark;
        }

        public void SaveData(
            MBContext context,
            Job job)
        {
            // The restored task takes its system id from the job passed in, while IDJob and
            // TaskMark come from the backup; the stored IDSystem plays no part here.
            CKeyTask cKeyTask = new CKeyTask(job.IDSystem, IDJob, TaskMark);

            CKeyTasksTransceiver.CreateCKeyTask(cKeyTask);
        }
    }

    /// <summary>
    /// With XmlSerializer, the list is written as repeated elements directly under this root, with
    /// no wrapper element around them.
    /// </summary>
    [XmlRoot("AuditTrailCylinders")]
    public class MBSectionAuditTrailCylinders : MBDataPart
    {
        public MBSectionAuditTrailCylinders()
        {
            AuditTrailCylinders = new List<MBSectionAuditTrailCylinder>();
        }

        /// <summary>
        /// This element name is both what gets written and what is matched on read, so existing
        /// backups only load into this list while the name stays exactly as it is.
        /// </summary>
        [XmlElement("AudiTrailCylinder")]
        public List<MBSectionAuditTrailCylinder> AuditTrailCylinders { get; set; }

        /// <summary>
        /// Appends one section per audit-trail item of the given system without clearing
        /// AuditTrailCylinders first. A second call on the same instance duplicates every entry,
        /// and an empty result leaves the list as it was.
        /// </summary>
        public void GetData(
            MBContext context,
            int idSystem)
        {
            ObservableCollection<CylinderAuditTrailItem> auditTrailCylinders = AuditTrailCylindersTransceiver.GetAuditTrailBySystem(idSystem);

            for (int i = 0, iLen = auditTrailCylinders.Count; i < iLen; i++)
            {
                CylinderAuditTrailItem trailItem = auditTrailCylinders[i];

                MBSectionAuditTrailCylinder auditTrail = new MBSectionAuditTrailCylinder();
                auditTrail.GetData(
                    context,
                    trailItem);

                AuditTrailCylinders.Add(auditTrail);
            }
        }

        public void SaveData(
            MBContext context,
            int idSystem)
        {
            // Items are restored one at a time in list order. If one SaveData throws, the items
            // before it have already been created and the later ones are not.
            for (int i = 0, iLen = AuditTrailCylinders.Count; i < iLen; i++)
            {
                AuditTrailCylinders[i].SaveData(
                    context,
                    idSystem);
            }
        }
    }

    /// <summary>
    /// XmlSerializer builds this through the parameterless constructor, so any member missing from
    /// an element keeps the value the constructor set.
    /// </summary>
    public class MBSectionAuditTrailCylinder : MBDataPart
    {
        public MBSectionAuditTrailCylinder()
        {
            IDSystem = 0;
            ID = 0;
            IDCylinder = 0;
            IDCKey = 0;
            IDElectronicKey = 0;
            IDKeyHolder = 0;
            DateTime = "";
            Command = 0;
            CommandResult = 0;
            // CylinderSide defaults to 1 rather than 0, so an element that lacks it restores with
            // side 1.
            CylinderSide = 1;
        }

        public int IDSystem { get; set; }

        public int ID { get; set; }

        public int IDCylinder { get; set; }

        public int IDCKey { get; set; }

        public int IDElectronicKey { get; set; }

        public int IDKeyHolder { get; set; }

        public string DateTime { get; set; }

        public byte Command { get; set; }

        public byte CommandResult { get; set; }

        public byte CylinderSide { get; set; }

        public void GetData(
            MBContext context,
            CylinderAuditTrailItem auditTrailItem)
        {
            IDSystem = auditTrailItem.IDSystem;
            ID = auditTrailItem.ID;
            IDCylinder = auditTrailItem.IDCylinder;
            IDCKey = auditTrailItem.IDCKey;
            IDElectronicKey = auditTrailItem.IDElectronicKey;
            IDKeyHolder = auditTrailItem.IDKeyHolder;
            // The timestamp is stored at one-second resolution in a culture-independent pattern.
            // For example, a time of 14:07:09.750 is written as 14:07:09, so fractional seconds
            // are lost on a round trip.
            DateTime = auditTrailItem.DateTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            Command = auditTrailItem.Command;
            CommandResult = auditTrailItem.CommandResult;
            CylinderSide = auditTrailItem.CylinderSide;
        }

        public void SaveData(
            MBContext context,
            int idSystem)
        {
            CylinderAuditTrailItem auditTrailItem = new CylinderAuditTrailItem();
            // The item is tagged with the caller's system id, not with the IDSystem kept in this
            // section.
            auditTrailItem.IDSystem = idSystem;
            auditTrailItem.ID = ID;
            auditTrailItem.IDCylinder = IDCylinder;
            auditTrailItem.IDCKey = IDCKey;
            auditTrailItem.IDElectronicKey = IDElectronicKey;
            auditTrailItem.IDKeyHolder = IDKeyHolder;
            // ParseExact accepts only the exact pattern that GetData writes; any other text throws
            // a FormatException and stops this item's restore. The parsed value carries
            // DateTimeKind.Unspecified, whatever kind the original had.
            auditTrailItem.DateTime = System.DateTime.ParseExact(DateTime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            auditTrailItem.Command = Command;
            auditTrailItem.CommandResult = CommandResult;
            auditTrailItem.CylinderSide = CylinderSide;

            CylinderAuditTrailItem itemCreated = AuditTrailCylindersTransceiver.CreateAuditTrailItem(auditTrailItem);
        }
    }

    /// <summary>
    /// Backs up one backup-reminder notification: its id, its reminder time as text and its status
    /// as a byte.
    /// </summary>
    public class MBSectionBackupReminderNotification : MBDataPart
    {
        public MBSectionBackupReminderNotification()
        {
            IDSystem = 0;
            ID = 0;
            ReminderDateTime = "";
            Status = 0;
        }

        public int IDSystem { get; set; }

        public int ID { get; set; }

        public string ReminderDateTime { get; set; }

        public byte Status { get; set; }

        public void GetData(
            MBContext context,
            BackupReminderNotification notification)
        {
            IDSystem = notification.IDSystem;
            ID = notification.ID;
            ReminderDateTime = notification.ReminderDateTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            // Status is stored as the enum's underlying number narrowed to a byte. SaveData casts
            // that byte straight back to NotificationStatus, and as with any C# enum cast, a
            // number with no named member still converts.
            Status = (byte)notification.Status;
        }

        public void SaveData(
            MBContext context,
            int idSystem)
        {
            BackupReminderNotification notification = new BackupReminderNotification();
            notification.IDSystem = idSystem;
            notification.ID = ID;
            // Same pattern and rules as the audit-trail timestamp: text that does not match
            // yyyy-MM-dd HH:mm:ss throws a FormatException before the create call is reached.
            notification.ReminderDateTime = System.DateTime.ParseExact(ReminderDateTime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            notification.Status = (NotificationStatus)Status;
            
            BackupReminderNotification notificationCreated = BackupReminderNotificationsTransceiver.CreateBackupReminderNotification(notification);
        }
    }

    /// <summary>
    /// Backs up one overdue-visitor notification. The section's ID holds the notification's
    /// IDNotification, and IDPerson holds the notification's ID.
    /// </summary>
    public class MBSectionOverdueVisitorNotification : MBDataPart
    {
        public MBSectionOverdueVisitorNotification()
        {
            IDSystem = 0;
            ID = 0;
            IDPerson = 0;
            Status = 0;
        }

        public int IDSystem { get; set; }

        public int ID { get; set; }

        public int IDPerson { get; set; }

        public byte Status { get; set; }

        public void GetData(
            MBContext context,
            OverdueVisitorNotification notification)
        {
            IDSystem = notification.IDSystem;
            // ID and IDPerson cross over here, and SaveData maps them back the same way. Both
            // methods must change together, or restored notifications would swap their
            // notification id and person id.
            ID = notification.IDNotification;
            IDPerson = notification.ID;
            Status = (byte)notification.Status;
        }

        public void SaveData(
            MBContext context,
            int idSystem)
        {
            OverdueVisitorNotification notification = new OverdueVisitorNotification();
            notification.IDSystem = idSystem;
            notification.IDNotification = ID;
            notification.ID = IDPerson;
            notification.Status = (NotificationStatus)Status;
            
            OverdueVisitorNotificationsTransceiver.CreateOverdueVisitorNotification(notification);
        }
    }

    /// <summary>
    /// Same layout and id crossover as the visitor section, applied to overdue-employee
    /// notifications.
    /// </summary>
    public class MBSectionOverdueEmployeeNotification : MBDataPart
    {
        public MBSectionOverdueEmployeeNotification()
        {
            IDSystem = 0;
            ID = 0;
            IDPerson = 0;
            Status = 0;
        }

        public int IDSystem { get; set; }

        public int ID { get; set; }

        public int IDPerson { get; set; }

        public byte Status { get; set; }

        public void GetData(
            MBContext context,
            OverdueEmployeeNotification notification)
        {
            IDSystem = notification.IDSystem;
            ID = notification.IDNotification;
            IDPerson = notification.ID;
            Status = (byte)notification.Status;
        }

        public void SaveData(
            MBContext context,
            int idSystem)
        {
            OverdueEmployeeNotification notification = new OverdueEmployeeNotification();
            notification.IDSystem = idSystem;
            notification.IDNotification = ID;
            // The person id goes back into notification.ID, mirroring the crossover in GetData.
            notification.ID = IDPerson;
            notification.Status = (NotificationStatus)Status;
            
            OverdueEmployeeNotificationsTransceiver.CreateOverdueEmployeeNotification(notification);
        }
    }

    /// <summary>
    /// Holds all backup-reminder notifications of one system, written as repeated
    /// BackupReminderNotification elements directly under the root.
    /// </summary>
    [XmlRoot("BackupReminderNotifications")]
    public class MBSectionBackupReminderNotifications : MBDataPart
    {
        public MBSectionBackupReminderNotifications()
        {
            BackupReminderNotifications = new List<MBSectionBackupReminderNotification>();
        }

        [XmlElement("BackupReminderNotification")]
        public List<MBSectionBackupReminderNotification> BackupReminderNotifications { get; set; }

        /// <summary>
        /// Like the audit-trail list, this appends without clearing, so calling it twice on one
        /// instance duplicates entries.
        /// </summary>
        public void GetData(
            MBContext context,
            int idSystem)
        {
            ObservableCollection<BackupReminderNotification> notifications = BackupReminderNotificationsTransceiver.GetBackupReminderNotificationsBySystem(idSystem);

            for (int i = 0, iLen = notifications.Count; i < iLen; i++)
            {
                BackupReminderNotification notification = notifications[i];

                MBSectionBackupReminderNotification notificationBackup = new MBSectionBackupReminderNotification();
                notificationBackup.GetData(
                    context,
                    notification);

                BackupReminderNotifications.Add(notificationBackup);
            }
        }

        public void SaveData(
            MBContext context,
            int idSystem)
        {
            // Restores in list order, each notification under the caller's system id; an empty
            // list creates nothing.
            for (int i = 0, iLen = BackupReminderNotifications.Count; i < iLen; i++)
            {
                BackupReminderNotifications[i].SaveData(
                    context,
                    idSystem);
            }
        }
    }

    /// <summary>
    /// Holds the overdue-visitor notifications of one system; the element name below is matched
    /// both when writing and when reading.
    /// </summary>
    [XmlRoot("OverdueVisitorNotifications")]
    public class MBSectionOverdueVisitorNotifications : MBDataPart
    {
        public MBSectionOverdueVisitorNotifications()
        {
            OverdueVisitorNotifications = new List<MBSectionOverdueVisitorNotification>();
        }

        [XmlElement("OverdueVisitorNotification")]
        public List<MBSectionOverdueVisitorNotification> OverdueVisitorNotifications { get; set; }

        public void GetData(
            MBContext context,
            int idSystem)
        {
            // Appends to the existing list rather than replacing it, so each call adds one section
            // per notification returned.
            ObservableCollection<OverdueVisitorNotification> notifications = OverdueVisitorNotificationsTransceiver.GetOverdueVisitorsNotifications(idSystem);

            for (int i = 0, iLen = notifications.Count; i < iLen; i++)
            {
                OverdueVisitorNotification notification = notifications[i];

                MBSectionOverdueVisitorNotification notificationBackup = new MBSectionOverdueVisitorNotification();
                notificationBackup.GetData(
                    context,
                    notification);

                OverdueVisitorNotifications.Add(notificationBackup);
            }
        }

        public void SaveData(
            MBContext context,
            int idSystem)
        {
            for (int i = 0, iLen = OverdueVisitorNotifications.Count; i < iLen; i++)
            {
                OverdueVisitorNotifications[i].SaveData(
                    context,
                    idSystem);
            }
        }
    }

    /// <summary>
    /// Backs up one overdue-key notification, whose identity is a key type plus a key id; both are
    /// taken from the notification's composite ID.
    /// </summary>
    public class MBSectionOverdueKeyNotification : MBDataPart
    {
        public MBSectionOverdueKeyNotification()
        {
            IDSystem = 0;
            ID = 0;
            KeyType = 0;
            IDKey = 0;
            Status = 0;
        }

        public int IDSystem { get; set; }

        public int ID { get; set; }

        public byte KeyType { get; set; }

        public int IDKey { get; set; }

        public byte Status { get; set; }

        public void GetData(
            MBContext context,
            OverdueKeyNotification notification)
        {
            IDSystem = notification.IDSystem;
            ID = notification.IDNotification;
            IDKey = notification.ID.IDKey;
            // KeyType is narrowed from NotificationKeyType to a byte for storage and cast back in
            // SaveData.
            KeyType = (byte)notification.ID.KeyType;
            Status = (byte)notification.Status;
        }

        public void SaveData(
            MBContext context,
            int idSystem)
        {
            // The key type and key id go in through the constructor rather than through setters;
            // after that, the system id, notification id and status are set on the new object.
            OverdueKeyNotification notification = new OverdueKeyNotification((NotificationKeyType)KeyType, IDKey);
            notification.IDSystem = idSystem;
            notification.IDNotification = ID;
            notification.Status = (NotificationStatus)Status;
            
            OverdueKeyNotificationsTransceiver.CreateOverdueKeyNotification(notification);
        }
    }

    /// <summary>
    /// Backs up one hand-in record, which is linked to a hand-out through IDHandOut, together with
    /// its text and its creation time as text.
    /// </summary>
    public class MBSectionHandIn : MBDataPart
    {
        /* Attributes to serialize */

        public MBSectionHandIn()
        {
            IDSystem = 0;
            ID = 0;
            IDHandOut = 0;
            HandInText = "";
            CreationDateTime = "";
        }

        public int IDSystem { get; set; }

        public int ID { get; set; }

        public int IDHandOut { get; set; }

        public string HandInText { get; set; }

        public string CreationDateTime { get; set; }

        public void GetData(
            MBContext context, HandIn handIn)
        {
            IDSystem = handIn.IDSystem;
            ID = handIn.ID;
            IDHandOut = handIn.IDHandOut;
            HandInText = handIn.HandInText;
            // HandInText is copied unchanged, while the creation time uses the same
            // second-resolution pattern that SaveData parses back.
            CreationDateTime = handIn.CreationDateTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }

        public void SaveData(
            MBContext context,
            int idSystem)
        {
            HandIn handInDataModel = new HandIn();
            handInDataModel.IDSystem = idSystem;
            handInDataModel.ID = ID;
            handInDataModel.IDHandOut = IDHandOut;
            handInDataModel.HandInText = HandInText;
            // Text in any other pattern throws a FormatException here, so CreateHandIn is never
            // called for that item.
            handInDataModel.CreationDateTime = System.DateTime.ParseExact(CreationDateTime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            HandInsTransceiver.CreateHandIn(handInDataModel);
        }
    }
}
