/*
 * Records a key revalidation notification for one system: its status, the key and notification
 * IDs, and the revalidation time. Each setter calls Changed only when the new value differs from
 * the stored one. The key object itself is loaded on demand from IDSystem and IDKey.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.LazyFinders;
using System;

namespace ElvoTor.DataModel
{
    public class RevalidatedKeyNotification : SystemIndexedEntity<int>
    {
        public RevalidatedKeyNotification() { }

        private NotificationStatus statusField;
        private ElectronicKey keyField;

        public NotificationStatus Status
        {
            get => statusField;
            set
            {
                if (statusField == value) return;
                statusField = value;
                Changed(nameof(Status));
            }
        }

        private int idKeyField;
        public int IDKey
        {
            get => idKeyField;
            set
            {
                if (idKeyField == value) return;
                idKeyField = value;
                Changed(nameof(IDKey));
            }
        }

        private int idNotificationField;
        public int IDNotification
        {
            get => idNotificationField;
            set
            {
                if (idNotificationField == value) return;
                idNotificationField = value;
                Changed(nameof(IDNotification));
            }
        }

        /// <summary>
        /// The first non-null result is cached in keyField and returned from then on, even if IDKey
        /// changes later. A null result is looked up again on the next read.
        /// </summary>
        public ElectronicKey Key => keyField ?? (keyField = new ElectronicKeyLazyFinder().Get(IDSystem, IDKey));

        /// <summary>
        /// Starts as DateTime.MinValue rather than null, so a fresh instance reports MinValue, not
        /// a missing date.
        /// </summary>
        private DateTime? dateTimeField = DateTime.MinValue;
        public DateTime? DateOfRevalidation
        {
            get => dateTimeField;
            set
            {
                if (dateTimeField == value) return;
                dateTimeField = value;
                Changed(nameof(DateOfRevalidation));
            }
        }
    }
}
