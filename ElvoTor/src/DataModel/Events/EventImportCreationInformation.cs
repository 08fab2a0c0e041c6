using System;
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Events;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel.Events
{
    /// <summary>
    /// Event telling that an element was imported or created, with the C-Key used.
    /// </summary>
    public class EventImportCreationInformation : SystemIndexedEntity<EventItemID>
    {
        public EventImportCreationInformation(EventElementType elementType, Int32 idElement)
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

        private DateTime importCreationDateTime = DateTime.MinValue;
        public DateTime ImportCreationDateTime
        {
            get { return this.importCreationDateTime; }
            set
            {
                if (this.importCreationDateTime == value) return;

                this.importCreationDateTime = value;
                Changed("ImportCreationDateTime");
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
