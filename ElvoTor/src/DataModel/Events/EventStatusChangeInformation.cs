/*
 * Holds one status change of a key or cylinder within a system: the element it concerns, the event
 * id, when it happened, the key holder, the C key involved and a comment. Scalar setters return
 * early on an unchanged value and otherwise call Changed with the property name. Related objects
 * are fetched on first read through lazy finders, keyed by IDSystem and the stored id, then
 * cached. Changing IDKeyHolder or IDCKey drops the cached object so the next read fetches again.
 * The raw status byte is turned into a typed enum through GetStatus.
 */
using System;
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Events;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel.Events
{
    public class EventStatusChangeInformation : SystemIndexedEntity<EventItemID>
    {
        /// <summary>
        /// The element type and id are fixed here into the composite ID, and GetElement later looks
        /// the element up by ID.IDElement.
        /// </summary>
        public EventStatusChangeInformation(EventElementType elementType, Int32 idElement) 
        { 
            this.ID = new EventItemID(elementType, idElement);
        }

        private Int32 idEvent = 0;
        public Int32 IDEvent
        {
            get { return this.idEvent; }
            set
            {
                // Returning early on an equal value keeps Changed from firing when nothing
                // changed; the other guarded setters follow the same pattern.
                if (this.idEvent == value) return;

                this.idEvent = value;
                Changed("IDEvent");
            }
        }


        private DateTime statusChangeDateTime = DateTime.MinValue;
        public DateTime StatusChangeDateTime
        {
            get { return this.statusChangeDateTime; }
            set
            {
                if (this.statusChangeDateTime == value) return;

                this.statusChangeDateTime = value;
                Changed("StatusChangeDateTime");
            }
        }

        private Int32 idKeyHolder = 0;
        public Int32 IDKeyHolder
        {
            get { return this.idKeyHolder; }
            set
            {
                if (this.idKeyHolder == value) return;

                this.idKeyHolder = value;
                // Clearing the cached person makes KeyHolder fetch the new holder on its next
                // read.
                this.keyHolder = null;
                Changed("IDKeyHolder");
            }
        }

        private Person keyHolder = null;
        public Person KeyHolder
        {
            get
            {
                // Zero means no holder, so no lookup is made and null is returned.
                if (this.IDKeyHolder == 0) return null;
                if (this.keyHolder == null) this.keyHolder = new PersonLazyFinder().Get(this.IDSystem, this.IDKeyHolder);
                return this.keyHolder;
            }
        }

        private Int32 idCKey = 0;
        public Int32 IDCKey
        {
            get { return this.idCKey; }
            set
            {
                if (this.idCKey == value) return;

                this.idCKey = value;
                this.cKey = null;
                Changed("IDCKey");
            }
        }

        private CKey cKey = null;
        public CKey CKey
        {
            get
            {
                if (this.cKey == null) this.cKey = new CKeyLazyFinder().Get(this.IDSystem, this.IDCKey);
                return this.cKey;
            }
        }

        private User cKeyUser = null;
        public User CKeyUser
        {
            get
            {
                // Reads CKey.IDUser, so this also loads and caches the C key if it is not yet
                // loaded.
                if (this.cKeyUser == null) this.cKeyUser = new UserLazyFinder().Get(this.IDSystem, this.CKey.IDUser);
                return this.cKeyUser;
            }
        }

        private string comments = "";
        public string Comments
        {
            get { return this.comments; }
            set
            {
                this.comments = value;
                Changed("Comments");
            }
        }

        private object element = null;
        /// <summary>
        /// The type argument picks which finder runs, and the result is cached in element on the
        /// first call. If T matches none of the three types, element stays null.
        /// </summary>
        public T GetElement<T>()
        {
            if (this.element == null)
            {
                if (typeof(T) == typeof(ElectronicKey)) this.element = new ElectronicKeyLazyFinder().Get(this.IDSystem, this.ID.IDElement);
                if (typeof(T) == typeof(MechanicalKey)) this.element = new MechanicalKeyLazyFinder().Get(this.IDSystem, this.ID.IDElement);
                else if (typeof(T) == typeof(Cylinder)) this.element = new CylinderLazyFinder().Get(this.IDSystem, this.ID.IDElement);
            }
            return (T)this.element;
        }

        public T GetStatus<T>()
        {
            // Enum.ToObject maps the stored byte onto the chosen enum; for example, byte 2 becomes
            // the KeyStatus member whose value is 2. Any other T gets default(T).
            if (typeof(T) == typeof(KeyStatus)) return (T)Enum.ToObject(typeof(KeyStatus), this.elementStatus);
            if (typeof(T) == typeof(CylinderStatus)) return (T)Enum.ToObject(typeof(CylinderStatus), this.elementStatus);
            return default(T);
        }

        private Byte elementStatus = 0;
        public Byte ElementStatus
        {
            get { return this.elementStatus; }
            set
            {
                if (this.elementStatus == value) return;

                this.elementStatus = value;
                Changed("ElementStatus");
            }
        }
    }
}
