using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Windows;
using System.Windows.Input;

namespace ElvoTor.DataModel.Lists.KeyList
{

    /// <summary>
    /// Representation of keys in list keys
    /// </summary>
    public class KeyListItemAdapter : SystemIndexedEntity<KeyListItemID>
    {

        /// <summary>
        /// Initializes instance.
        /// </summary>
        public KeyListItemAdapter() { }

        #region PROPERTIES

        /// <summary>
        /// Backed service for handling key list
        /// </summary>
        private IKeyListService EKeyListService;
        /// <summary>
        /// Each backing service is resolved lazily on first use and cached per instance. This
        /// requires ServiceLocator to be set up before any item is expanded or collapsed.
        /// </summary>
        protected IKeyListService KeyListService
        {
            get
            {
                if (EKeyListService == null) { EKeyListService = ServiceLocator.Current.GetService<IKeyListService>(); }
                return EKeyListService;
            }
        }

        /// <summary>
        /// Backed service for handling key lockchart list
        /// </summary>
        private IKeyListLockchartService EKeyListLockchartService;
        protected IKeyListLockchartService KeyListLockchartService
        {
            get
            {
                if (EKeyListLockchartService == null) { EKeyListLockchartService = ServiceLocator.Current.GetService<IKeyListLockchartService>(); }
                return EKeyListLockchartService;
            }
        }

        /// <summary>
        /// Backed service for handling key list handout
        /// </summary>
        private IKeyListHandOutService EKeyListHandOutService;
        protected IKeyListHandOutService KeyListHandOutService
        {
            get
            {
                if (EKeyListHandOutService == null) { EKeyListHandOutService = ServiceLocator.Current.GetService<IKeyListHandOutService>(); }
                return EKeyListHandOutService;
            }
        }

        /// <summary>
        /// Backed service for handling key list handin
        /// </summary>
        private IKeyListHandInService EKeyListHandInService;
        protected IKeyListHandInService KeyListHandInService
        {
            get
            {
                if (EKeyListHandInService == null) { EKeyListHandInService = ServiceLocator.Current.GetService<IKeyListHandInService>(); }
                return EKeyListHandInService;
            }
        }

        /// <summary>
        /// Backed service for handling key list broken lost
        /// </summary>
        private IKeyListBrokenLostService EKeyListBrokenLostService;
        protected IKeyListBrokenLostService KeyListBrokenLostService
        {
            get
            {
                if (EKeyListBrokenLostService == null) { EKeyListBrokenLostService = ServiceLocator.Current.GetService<IKeyListBrokenLostService>(); }
                return EKeyListBrokenLostService;
            }
        }

        /// <summary>
        /// List node state
        /// </summary>
        private ListNodeState ENodeState;
        /// <summary>
        /// The base setter raises no change notification; subclasses such as the keyline adapter
        /// override it to notify.
        /// </summary>
        public virtual ListNodeState NodeState
        {
            get => ENodeState;
            set => ENodeState = value;
        }

        /// <summary>
        /// Name of key
        /// </summary>
        private string EName = "";
        /// <summary>
        /// Name, Marking, AltMarking and ArticleNumber start as empty strings rather than null, so
        /// bindings and validators never receive null from this base class.
        /// </summary>
        public virtual string Name
        {
            get => EName;
            set => EName = value;
        }

        /// <summary>
        /// Marking of key
        /// </summary>
        private string EMarking = "";
        public virtual string Marking
        {
            get => EMarking;
            set => EMarking = value;
        }

        /// <summary>
        /// Alternative marking of key
        /// </summary>
        private string EAltMarking = "";
        public virtual string AltMarking
        {
            get => EAltMarking;
            set => EAltMarking = value;
        }

        /// <summary>
        /// First name of key holder
        /// </summary>
        private readonly string EKeyHolderFirstName = "";
        /// <summary>
        /// The holder, status, date, validity and firmware members are readonly and never assigned
        /// here, so in the base class they always return their initial values. Subclasses supply
        /// real data by overriding them.
        /// </summary>
        public virtual string KeyHolderFirstName => EKeyHolderFirstName;

        /// <summary>
        /// Last name of key holder
        /// </summary>
        private readonly string EKeyHolderLastName = "";
        public virtual string KeyHolderLastName => EKeyHolderLastName;

        /// <summary>
        /// Full name of key holder
        /// </summary>
        private readonly string EKeyHolderFullName = "";
        public virtual string KeyHolderFullName => EKeyHolderFullName;

        /// <summary>
        /// Status of key
        /// </summary>
        private readonly KeyStatus EStatus;
        public virtual KeyStatus Status => EStatus;

        /// <summary>
        /// Current hand out date time of key
        /// </summary>
        private readonly DateTime EHandOutDateTime = DateTime.MinValue;
        /// <summary>
        /// DateTime.MinValue stands for no hand-out or hand-in recorded.
        /// </summary>
        public virtual DateTime HandOutDateTime => EHandOutDateTime;

        /// <summary>
        /// Current hand in date time of key
        /// </summary>
        private readonly DateTime EHandInDateTime = DateTime.MinValue;
        public virtual DateTime HandInDateTime => EHandInDateTime;

        /// <summary>
        /// Device type of key
        /// </summary>
        private readonly KeyDeviceType EDeviceType;
        public virtual KeyDeviceType DeviceType { get => EDeviceType; }

        /// <summary>
        /// Command executed on click node
        /// </summary>
        private ICommand EClickNodeCommand;
        public virtual ICommand ClickNodeCommand { get => EClickNodeCommand; set => EClickNodeCommand = value; }

        /// <summary>
        /// Last DST update of key
        /// </summary>
        private readonly DateTime? ELastDSTUpdate = new DateTime?(DateTime.MinValue);
        /// <summary>
        /// These nullable dates start with a value of DateTime.MinValue, not null, so HasValue is
        /// true until a subclass overrides the property.
        /// </summary>
        public virtual DateTime? LastDSTUpdate => ELastDSTUpdate;

        /// <summary>
        /// Article number of key
        /// </summary>
        private string EArticleNumber = "";
        public virtual string ArticleNumber
        {
            get => EArticleNumber;
            set => EArticleNumber = value;
        }

        /// <summary>
        /// Validity from of key
        /// </summary>
        private readonly DateTime? EValidityFrom = new DateTime?(DateTime.MinValue);
        public virtual DateTime? ValidityFrom => EValidityFrom;

        /// <summary>
        /// Validity to of key
        /// </summary>
        private readonly DateTime? EValidityTo = new DateTime?(DateTime.MinValue);
        public virtual DateTime? ValidityTo => EValidityTo;

        /// <summary>
        /// Validity mode of key
        /// </summary>
        private readonly KeyValidityMode EValidityMode;
        public virtual KeyValidityMode ValidityMode => EValidityMode;

        /// <summary>
        /// Last remote update of key
        /// </summary>
        private readonly DateTime? ELastRemoteUpdate = new DateTime?(DateTime.MinValue);
        public virtual DateTime? LastRemoteUpdate => ELastRemoteUpdate;

        /// <summary>
        /// Revalidation to of key
        /// </summary>
        private readonly DateTime? ERevalidationTo = new DateTime?(DateTime.MinValue);
        public virtual DateTime? RevalidationTo => this.ERevalidationTo;

        /// <summary>
        /// Firmware version of key
        /// </summary>
        private readonly FirmwareVersion EFirmwareVersion;
        public virtual FirmwareVersion FirmwareVersion => EFirmwareVersion;

        /// <summary>
        /// Returns key list item adapter
        /// </summary>
        private object EElement;
        /// <summary>
        /// Subclasses override this to return the object the row represents; the keyline adapter
        /// returns itself.
        /// </summary>
        public virtual object Element { get => EElement; set => EElement = value; }

        /// <summary>
        /// LOT max size
        /// </summary>
        private int ELOTMaxSize;
        public virtual int LOTMaxSize
        {
            get => ELOTMaxSize;
            set => ELOTMaxSize = value;
        }

        #endregion

    }


    /// <summary>
    /// KeyListitem
    /// </summary>
    public class KeyListItemID : IComparable
    {

        /// <summary>
        /// Initializes instance.
        /// </summary>
        public KeyListItemID(KeyListItemType itemType, int id)
        {
            ItemType = itemType;
            ID = id;
        }

        #region PROPERTIES

        /// <summary>
        /// KeyListItem type
        /// </summary>
        private KeyListItemType EItemType;
        public KeyListItemType ItemType
        {
            get => EItemType;
            set => EItemType = value;
        }

        /// <summary>
        /// KeyListItem ID
        /// </summary>
        private int EID;
        public int ID
        {
            get => EID;
            set => EID = value;
        }

        #endregion  

        #region COMPARE TO

        /// <summary>
        /// Compares KeyListItem by type and ID
        /// </summary>
        /// <param name="obj">item to compare</param>
        /// <returns>comparison result</returns>
        public int CompareTo(object obj)
        {
            // Any instance sorts after null.
            if (obj == null) { return 1; }
            // A non-null object that is not a KeyListItemID throws InvalidCastException.
            KeyListItemID keyListItemType = (KeyListItemID)obj;
            // Ordering is by item type first, then by ID within the same type. For example,
            // (KeyLine, 5) sorts before (KeyLine, 9).
            if (ItemType == keyListItemType.ItemType && ID == keyListItemType.ID) { return 0; }
            if (ItemType == keyListItemType.ItemType && ID < keyListItemType.ID) { return -1; }
            if (ItemType == keyListItemType.ItemType && ID > keyListItemType.ID) { return 1; }
            // When the types differ, the enum order alone decides, whatever the IDs are.
            if (ItemType < keyListItemType.ItemType) { return -1; }
            return 1;
        }

        #endregion

    }
}
