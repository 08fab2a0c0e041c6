/*
 * Tracks the notification state of one overdue key, identified by an OverdueKeyItemID built from a
 * key type and a key ID. The key object itself is loaded on request through GetKey<T>, where the
 * caller picks the mechanical, electronic or CKey class.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Notifications;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.LazyFinders;
using System;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// This class represents a notification for an overdue key
    /// </summary>
    public class OverdueKeyNotification : SystemIndexedEntity<OverdueKeyItemID>
    {
        #region Attributes
        private NotificationStatus status;
        /// <summary>
        /// Typed as Object because it may hold any of the three key classes that GetKey&lt;T&gt;
        /// can load.
        /// </summary>
        private Object key;
        private int idNotification;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public OverdueKeyNotification(NotificationKeyType keyType, int idKey) : base()
        {
            // The ID is fixed at construction from the key type and key ID; GetKey<T> later reads
            // its IDKey.
            this.ID = new OverdueKeyItemID(keyType, idKey);
        }
        #endregion
        public NotificationStatus Status
        {
            get
            {
                return this.status;
            }

            set
            {
                if (this.status != value)
                {
                    this.status = value; 
                    this.Changed("Status");
                }
            }
        }

        /// <summary>
        /// The finder is chosen by T, not by the key type stored in ID, and the result is cached
        /// and cast to T on each call. A later call with a different key class makes the cast throw
        /// InvalidCastException. A reference type T other than the three key classes loads nothing
        /// and returns null.
        /// </summary>
        public T GetKey<T>()
        {
            if (this.key == null)
            {
                if (typeof(T) == typeof(MechanicalKey))
                {
                    MechanicalKeyLazyFinder mechanicalKeyLazyFinder = new MechanicalKeyLazyFinder();
                    this.key = mechanicalKeyLazyFinder.Get(this.IDSystem, this.ID.IDKey);
                }
                else if (typeof(T) == typeof(ElectronicKey))
                {
                    ElectronicKeyLazyFinder electronicKeyLazyFinder = new ElectronicKeyLazyFinder();
                    this.key = electronicKeyLazyFinder.Get(this.IDSystem, this.ID.IDKey);
                }
                else if (typeof(T) == typeof(CKey))
                {
                    CKeyLazyFinder cKeyLazyFinder = new CKeyLazyFinder();
                    this.key = cKeyLazyFinder.Get(this.IDSystem, this.ID.IDKey);
                }
            }

            return (T)this.key;
        }

        public int IDNotification
        {
            get
            {
                return this.idNotification;
            }

            set
            {
                if (this.idNotification != value)
                {
                    this.idNotification = value; 
                    this.Changed("IDNotification");
                }                
            }
        }
    }
}
