using ElvoTor.Types.Notifications;
using ElvoTor.Utils.Base;
using System;

namespace ElvoTor.DataModel.Lists.OverdueKeyNotificationList
{
    
    /// <summary>
    /// A flat row for the overdue-key notification list. Its setters do not raise change
    /// notifications, so values should be filled in before the row is bound.
    /// </summary>
    public class OverdueKeyNotificationListAdapter : PropertyChangedNotifier
    {
        public OverdueKeyNotificationListAdapter()
        {
            // Every string starts empty and every number starts at zero, so a row that was never
            // filled shows blanks and never holds null.
            KeyName = "";
            KeyMark = "";
            KeyHolderName = "";
            // DateTime.MinValue means no hand-out or hand-in time was set.
            HandOutDateTime = DateTime.MinValue;
            HandInDateTime = DateTime.MinValue;
            KeyHolderEmail = "";
            KeyHolderPhone = "";
            ID = 0;
            IDSystem = 0;
            // None is the starting key type until a caller assigns a real one.
            KeyType = NotificationKeyType.None;
        }

        #region PROPERTIES

        /// <summary>
        /// The name of the key
        /// </summary>
        private string EKeyName;
        public string KeyName { get => EKeyName; set => EKeyName = value; }

        /// <summary>
        /// The mark of the key
        /// </summary>
        private string EKeyMark;
        public string KeyMark { get => EKeyMark; set => EKeyMark = value; }

        /// <summary>
        /// The name of the key holder
        /// </summary>
        private string EKeyHolderName;
        public string KeyHolderName { get => EKeyHolderName; set => EKeyHolderName = value; }

        /// <summary>
        /// Hand out
        /// </summary>
        private DateTime EHandOutDateTime;
        public DateTime HandOutDateTime { get => EHandOutDateTime; set => EHandOutDateTime = value; }

        /// <summary>
        /// Hand in
        /// </summary>
        private DateTime EHandInDateTime;
        public DateTime HandInDateTime { get => EHandInDateTime; set => EHandInDateTime = value; }

        /// <summary>
        /// Email of key holder
        /// </summary>
        private string EKeyHolderEmail;
        public string KeyHolderEmail { get => EKeyHolderEmail; set => EKeyHolderEmail = value; }

        /// <summary>
        /// Phone of key holder
        /// </summary>
        private string EKeyHolderPhone;
        public string KeyHolderPhone { get => EKeyHolderPhone; set => EKeyHolderPhone = value; }

        /// <summary>
        /// The ID of the key
        /// </summary>
        private int EID;
        public int ID { get => EID; set => EID = value; }

        /// <summary>
        /// The System ID of the key
        /// </summary>
        private int EIDSystem;
        public int IDSystem { get => EIDSystem; set => EIDSystem = value; }

        /// <summary>
        /// The key type
        /// </summary>
        private NotificationKeyType EKeyType;
        public NotificationKeyType KeyType { get => EKeyType; set => EKeyType = value; }

        #endregion
    }

}
