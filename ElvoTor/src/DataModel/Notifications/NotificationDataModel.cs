/*
 * Holds notification data in two shapes. NotificationSummaryItem stores a type, a count and a text
 * for one summary line, and reports property changes through the inherited Changed method.
 * OverdueKeyItemID pairs a key type with an integer ID and orders pairs by type first and ID
 * second, so lists of them can be sorted and searched.
 */
using System;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.Base;

namespace ElvoTor.DataModel.Notifications
{
    public class NotificationSummaryItem : PropertyChangedNotifier
    {
        int _notificationsQty;
        NotificationSummaryType _notificationType;
        string _notificationSummaryText = "";

        public NotificationSummaryItem(NotificationSummaryType notificationType, int notificationsQty, string notificationSummaryText)
        {
            // Assigning through the properties raises change notifications during construction; a
            // quantity of 0 raises none because the field already starts at 0.
            this.NotificationType = notificationType;
            this.NotificationsQty = notificationsQty;
            this.NotificationSummaryText = notificationSummaryText;
        }

        public int NotificationsQty
        {
            get { return _notificationsQty; }
            set
            {
                // Notifies only on a real change: setting 3 twice raises one notification.
                if (_notificationsQty != value)
                {
                    _notificationsQty = value;
                    Changed(nameof(NotificationsQty));
                }
            }
        }

        public string NotificationSummaryText
        {
            get { return _notificationSummaryText; }
            set
            {
                // Unlike NotificationsQty, this has no equality check, so every assignment
                // notifies, even one with the same text.
                _notificationSummaryText = value;
                Changed(nameof(NotificationSummaryText));
            }
        }

        public NotificationSummaryType NotificationType
        {
            get { return _notificationType; }
            set
            {
                _notificationType = value;
                Changed(nameof(NotificationType));
            }
        }
    }

    public class OverdueKeyItemID : IComparable
    {
        NotificationKeyType _keyType;
        int _idKey;

        public OverdueKeyItemID(NotificationKeyType keyType, int idKey)
        {
            this.KeyType = keyType;
            this.IDKey = idKey;
        }

        public NotificationKeyType KeyType
        {
            get { return _keyType; }
            set { _keyType = value; }
        }

        public int IDKey
        {
            get { return _idKey; }
            set { _idKey = value; }
        }

        /// <summary>
        /// Method to check that key is the same based on key type and key ID (Used for searching lists)
        /// </summary>
        public int CompareTo(object obj)
        {
            // A null argument counts as smaller, so this instance sorts after null.
            if (obj == null) return 1;

            // Any object that is not an OverdueKeyItemID throws InvalidCastException here.
            OverdueKeyItemID otherKey = (OverdueKeyItemID)obj;

            if(this.KeyType == otherKey.KeyType)
            {
                if(this.IDKey == otherKey.IDKey)
                {
                    return 0; // Same as other
                }
            }

            // Reaching this point with equal types means the IDs differ; for example, ID 5 against
            // ID 9 gives -1.
            if (this.KeyType == otherKey.KeyType) 
            {
                if (this.IDKey < otherKey.IDKey)
                {
                    return -1; // This is less than other
                }
                else
                {
                    return 1; // This is greater than other
                }
            }
            else // Key type didn't match
            {
                // Enum values compare by their underlying numbers, so the key type decides the
                // order before any ID is looked at.
                if (this.KeyType < otherKey.KeyType)
                {
                    return -1; // This is less than other
                }
                else
                {
                    return 1; // This is greater than other
                }
            }
        }
    }
}
