using System;
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Events;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel.Events
{
    /// <summary>
    /// Event telling that the access between an element and another element (ElementChangedType,
    /// IDElementChanged) changed on one side, with the C-Key used.
    /// </summary>
    public class EventAccessChangeInformation : SystemIndexedEntity<EventItemID>
    {
        public EventAccessChangeInformation(EventElementType elementType, Int32 idElement)
        {
            this.ID = new EventItemID(elementType, idElement);
        }

        private Int32 idEvent = 0;
        public Int32 IDEvent
        {
            get { return this.idEvent; }
            set
            {
                if (this.idEvent == value) return;

                this.idEvent = value;
                Changed("IDEvent");
            }
        }

        private DateTime accessChangeDateTime = DateTime.MinValue;
        public DateTime AccessChangeDateTime
        {
            get { return this.accessChangeDateTime; }
            set
            {
                if (this.accessChangeDateTime == value) return;

                this.accessChangeDateTime = value;
                Changed("AccessChangeDateTime");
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

        private EventAccessChangedElementType elementChangedType;
        public EventAccessChangedElementType ElementChangedType
        {
            get { return this.elementChangedType; }
            set
            {
                if (this.elementChangedType == value) return;

                this.elementChangedType = value;
                Changed("ElementChangedType");
            }
        }

        private Int32 idElementChanged = 0;
        public Int32 IDElementChanged
        {
            get { return this.idElementChanged; }
            set
            {
                if (this.idElementChanged == value) return;

                this.idElementChanged = value;
                Changed("IDElementChanged");
            }
        }

        private LockchartAccessSide changedSide;
        public LockchartAccessSide ChangedSide
        {
            get { return this.changedSide; }
            set
            {
                if (this.changedSide == value) return;

                this.changedSide = value;
                Changed("ChangedSide");
            }
        }

        private EventAccessChangeType changeType;
        public EventAccessChangeType ChangeType
        {
            get { return this.changeType; }
            set
            {
                if (this.changeType == value) return;

                this.changeType = value;
                Changed("ChangeType");
            }
        }
    }
}
