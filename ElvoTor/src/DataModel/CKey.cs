/*
 * Holds one key record of a system: naming, user, CLIQ group and UID, programming mode, status,
 * memory and firmware data, plus links by ID to a hand-out and a hand-in. Each setter ignores an
 * unchanged value and otherwise stores it and calls Changed with the property name. The HandOut
 * and HandIn getters load their objects on demand through lazy finders and cache them until the
 * matching ID changes. CloneEntity builds a new key from these properties, AssignEntity copies
 * another key's values into this one through the same setters, Compare checks two keys field by
 * field, and Validate checks Name and Notes.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Interfaces;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.CKeys;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.CKeys;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// IDSystem and ID are used throughout but are not declared in this class; IDSystem is what the
    /// lazy finders pair with the hand-out and hand-in IDs.
    /// </summary>
    public class CKey : SystemIndexedEntity<int>, IOverdueNotificationKey
    {
        #region Class variables

        private int _idUser = 0;
        /// <summary>
        /// A zero ID means no link: the HandOut and HandIn getters return null without any lookup
        /// while their ID is 0.
        /// </summary>
        private int _iDHandOut = 0;
        /// <summary>
        /// Cache for the HandOut getter; the IDHandOut setter resets it to null, so an object
        /// loaded for an earlier ID is not returned after the ID changes.
        /// </summary>
        private HandOut _handOut = null;
        private int _iDHandIn = 0;
        private HandIn _handIn = null;
        private CKeyType _type;
        private CKeyStatus _status;
        private int _cliqGroup = 0;
        private int _cliqUID = 0;
        private string _name = "";
        private string _marking = "";

        private CLIQAPIProgrammingMode _programmedMode = CLIQAPIProgrammingMode.Unknown;

        private string _notes = "";

        private string _statusChangedNotes = "";

        /// <summary>
        /// Starts from a resource string rather than empty, and a new key keeps that value until
        /// IDExternal is set.
        /// </summary>
        private string _idExternal = ElvoTor.Properties.Resources.NewWindowsForTaskKeyIDExternal;

        private bool _groupSIDWrong = false;

        /// <summary>
        /// Created here so ListSizes is non-null on a fresh key; AssignEntity depends on that
        /// because it copies into this instance instead of replacing it.
        /// </summary>
        private CKeyListSizes _listSizes = new CKeyListSizes();

        private int _totalMemorySize = 0;

        private bool _upgradeCylinderFirmwaresMode = false;

        private byte _aSICVersion = 0;

        private FirmwareVersion _firmwareVersion = new FirmwareVersion();
        #endregion

        #region Constructor

        public CKey()
        {
        }

        #endregion

        #region Public class variables

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name == value)
                {
                    return;
                }

                _name = value;
                // Only the notification is raised; the key is saved by whoever edits it, as the
                // card does after AssignEntity and the list through its update command.
                Changed("Name");
            }
        }

        public string Marking
        {
            get
            {
                return _marking;
            }
            set
            {
                if (_marking == value)
                {
                    return;
                }

                _marking = value;
                Changed("Marking");
            }
        }

        public int IDUser
        {
            get
            {
                return _idUser;
            }
            set
            {
                if (_idUser == value)
                {
                    return;
                }

                _idUser = value;
                Changed("IDUser");
            }
        }

        public int IDHandOut
        {
            get
            {
                return _iDHandOut;
            }
            set
            {
                if (_iDHandOut == value)
                {
                    return;
                }

                // Dropping the cached hand-out makes the next HandOut read look up the record for
                // the new ID.
                _iDHandOut = value;
                _handOut = null;
                Changed("IDHandOut");
            }
        }

        public int IDHandIn
        {
            get
            {
                return _iDHandIn;
            }
            set
            {
                if (_iDHandIn == value)
                {
                    return;
                }

                _iDHandIn = value;
                // Same reset as for the hand-out: the next HandIn read loads the record for the
                // new ID.
                _handIn = null;
                Changed("IDHandIn");
            }
        }

        public CKeyType Type
        {
            get
            {
                return _type;
            }
            set
            {
                if (_type == value)
                {
                    return;
                }

                _type = value;
                Changed("Type");
            }
        }

        public CKeyStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                if (_status == value)
                {
                    return;
                }

                _status = value;
                Changed("Status");
            }
        }

        public int CLIQGroup
        {
            get
            {
                return _cliqGroup;
            }
            set
            {
                if (_cliqGroup == value)
                {
                    return;
                }

                _cliqGroup = value;
                Changed("CLIQGroup");
            }
        }

        public int CLIQUID
        {
            get
            {
                return _cliqUID;
            }
            set
            {
                if (_cliqUID == value)
                {
                    return;
                }

                _cliqUID = value;
                Changed("CLIQUID");
            }
        }

		public CLIQAPIProgrammingMode ProgrammedMode
		{
			get
			{
				return _programmedMode;
			}
			set
			{
				if (_programmedMode == value)
				{
					return;
				}

				_programmedMode = value;
				Changed("ProgrammedMode");
			}
		}

		public string Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                if (_notes == value)
                {
                    return;
                }

                _notes = value;
                Changed("Notes");
            }
        }

        public HandOut HandOut
        {
            get
            {
                // An ID of 0 stands for no hand-out, so null is returned and no finder is created.
                if (_iDHandOut == 0)
                {
                    return null;
                }

                // A lookup happens only while the cache is null; if the finder returns null, the
                // next read looks up again.
                if (_handOut == null)
                {
                    // Example: with IDSystem 3 and IDHandOut 17, Get(3, 17) runs and its result is
                    // reused on later reads until IDHandOut is set to another value.
                    _handOut = new HandOutLazyFinder().Get(IDSystem, IDHandOut);
                }
                return _handOut;
            }
        }

        public HandIn HandIn
        {
            get
            {
                if (_iDHandIn == 0)
                {
                    return null;
                }

                if (_handIn == null)
                {
                    // Cached like HandOut; the IDHandIn setter clears this cache when the ID
                    // changes.
                    _handIn = new HandInLazyFinder().Get(IDSystem, IDHandIn);
                }
                return _handIn;
            }
        }

        public string StatusChangedNotes
        {
            get
            {
                return _statusChangedNotes;
            }
            set
            {
                if (_statusChangedNotes == value)
                {
                    return;
                }

                _statusChangedNotes = value;
                Changed("StatusChangedNotes");
            }
        }

        public string IDExternal
        {
            get
            {
                return _idExternal;
            }
            set
            {
                if (_idExternal == value)
                {
                    return;
                }

                // Unlike the other setters, this one stores the value without calling Changed, so
                // an IDExternal change raises no notification.
                _idExternal = value;
            }
        }

        public bool GroupSIDWrong
        {
            get
            {
                return _groupSIDWrong;
            }
            set
            {
                if (_groupSIDWrong == value)
                {
                    return;
                }

                _groupSIDWrong = value;
                Changed("GroupSIDWrong");
            }
        }

		public int TotalMemorySize
		{
			get
			{
				return _totalMemorySize;
			}
			set
			{
				if (_totalMemorySize == value)
				{
					return;
				}

				_totalMemorySize = value;
				Changed("TotalMemorySize");
			}
		}

		public bool UpgradeCylinderFirmwaresMode
		{
			get
			{
				return _upgradeCylinderFirmwaresMode;
			}
			set
			{
				if (_upgradeCylinderFirmwaresMode == value)
				{
					return;
				}

				_upgradeCylinderFirmwaresMode = value;
				Changed("UpgradeCylinderFirmwaresMode");
			}
		}

        public CKeyListSizes ListSizes
        {
            get
            {
                return _listSizes;
            }
            set
            {
                // Reference comparison: assigning a different object with equal sizes still
                // replaces the field and calls Changed.
                if ((object)_listSizes == (object)value)
                {
                    return;
                }

                _listSizes = value;
                Changed("ListSizes");
            }
        }

		public byte ASICVersion
		{
			get
			{
				return _aSICVersion;
			}
			set
			{
				if (_aSICVersion == value)
				{
					return;
				}

				_aSICVersion = value;
				Changed("ASICVersion");
			}
		}

		public FirmwareVersion FirmwareVersion
		{
			get
			{
				return _firmwareVersion;
			}
			set
			{
				// No equality check: every assignment, even of the current value, calls Changed.
				_firmwareVersion = value;
				Changed("FirmwareVersion");
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Clone an CKeyModel object.
		/// </summary>
		/// <returns></returns>
		public CKey CloneEntity()
        {
            // ListSizes gets its own copy. FirmwareVersion is shared by reference with this key.
            return new CKey
            {
                IDSystem = IDSystem,
                ID = ID,
                Name = Name,
                Marking = Marking,
                IDUser = IDUser,
                IDHandOut = IDHandOut,
                IDHandIn = IDHandIn,
                Type = Type,
                Status = Status,
                CLIQGroup = CLIQGroup,
                CLIQUID = CLIQUID,
                ProgrammedMode = ProgrammedMode,
                Notes = Notes,
                StatusChangedNotes = StatusChangedNotes,
                IDExternal = IDExternal,
				GroupSIDWrong = GroupSIDWrong,
				TotalMemorySize = TotalMemorySize,
				UpgradeCylinderFirmwaresMode = UpgradeCylinderFirmwaresMode,
	            ListSizes = ListSizes.CloneEntity(),
				ASICVersion = ASICVersion,
				FirmwareVersion = FirmwareVersion
			};
        }

        /// <summary>
        /// Assign an CKey entity with another CKey entity
        /// </summary>
        /// <param name="cKey"></param>
        public void AssignEntity(CKey cKey)
        {
            // Each assignment goes through the property setter, so only values that differ raise
            // Changed; a null cKey throws on this first read.
            IDSystem = cKey.IDSystem;
            ID = cKey.ID;
            Name = cKey.Name;
            Marking = cKey.Marking;
            IDUser = cKey.IDUser;
            // A different IDHandOut or IDHandIn here also clears the cached hand-out or hand-in,
            // so those are reloaded for the new IDs on next access.
            IDHandOut = cKey.IDHandOut;
            IDHandIn = cKey.IDHandIn;
            Type = cKey.Type;
            Status = cKey.Status;
            CLIQGroup = cKey.CLIQGroup;
            CLIQUID = cKey.CLIQUID;
            ProgrammedMode = cKey.ProgrammedMode;
            Notes = cKey.Notes;
            StatusChangedNotes = cKey.StatusChangedNotes;
            IDExternal = cKey.IDExternal;
            GroupSIDWrong = cKey.GroupSIDWrong;
			TotalMemorySize = cKey.TotalMemorySize;
			UpgradeCylinderFirmwaresMode = cKey.UpgradeCylinderFirmwaresMode;
			ASICVersion = cKey.ASICVersion;
			// Because this setter has no equality check, Changed("FirmwareVersion") is raised on
			// every AssignEntity call, even when nothing differs.
			FirmwareVersion = cKey.FirmwareVersion;

			// ListSizes is updated in place, last, instead of being replaced, so this key keeps
			// its own ListSizes instance and its ListSizes setter is not used.
			ListSizes.AssignEntity(cKey.ListSizes);
        }

        /// <summary>
        /// Compare two CKey models.
        /// </summary>
        /// <param name="cKey1"></param>
        /// <param name="cKey2"></param>
        /// <returns></returns>
        public static bool Compare(CKey cKey1, CKey cKey2)
        {
            // Returns false at the first differing field; a null argument throws. ASICVersion and
            // FirmwareVersion are not compared, so keys differing only in those count as equal.
            if (cKey1.IDSystem != cKey2.IDSystem)
            {
                return false;
            }
            if (cKey1.ID != cKey2.ID)
            {
                return false;
            }
            // String fields use C# string equality, which is ordinal and case-sensitive: "Key A"
            // and "key a" differ.
            if (cKey1.Name != cKey2.Name)
            {
                return false;
            }
            if (cKey1.Marking != cKey2.Marking)
            {
                return false;
            }
            if (cKey1.IDUser != cKey2.IDUser)
            {
                return false;
            }
            if (cKey1.IDHandOut != cKey2.IDHandOut)
            {
                return false;
            }
            if (cKey1.IDHandIn != cKey2.IDHandIn)
            {
                return false;
            }
            if (cKey1.Type != cKey2.Type)
            {
                return false;
            }
            if (cKey1.Status != cKey2.Status)
            {
                return false;
            }
            if (cKey1.CLIQGroup != cKey2.CLIQGroup)
            {
                return false;
            }
            if (cKey1.CLIQUID != cKey2.CLIQUID)
            {
                return false;
            }
            if (cKey1.ProgrammedMode != cKey2.ProgrammedMode)
            {
                return false;
            }
            if (cKey1.Notes != cKey2.Notes)
            {
                return false;
            }
            if (cKey1.StatusChangedNotes != cKey2.StatusChangedNotes)
            {
                return false;
            }
            if (cKey1.IDExternal != cKey2.IDExternal)
            {
                return false;
            }
            if (cKey1.GroupSIDWrong != cKey2.GroupSIDWrong)
            {
                return false;
            }
            if (cKey1.TotalMemorySize != cKey2.TotalMemorySize)
            {
                return false;
            }
            if (cKey1.UpgradeCylinderFirmwaresMode != cKey2.UpgradeCylinderFirmwaresMode)
            {
                return false;
            }
            // ListSizes goes through its own Compare rather than a reference check, so a clone
            // with equal sizes still matches.
            if (!CKeyListSizes.Compare(cKey1.ListSizes, cKey2.ListSizes))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Receives a property name; only Name and Notes have checks, each run by a new
        /// CKeyValidator.
        /// </summary>
        protected override CustomValidationResult Validate(string columnName)
        {
            switch (columnName)
            {
                case "Name":
                    return new CKeyValidator().ValidateName(Name);

                case "Notes":
                    return new CKeyValidator().ValidateNotes(Notes);
            }

            // Every other column gets a CustomValidationResult built with no arguments.
            return new CustomValidationResult();
        }

        #endregion
    }
}
