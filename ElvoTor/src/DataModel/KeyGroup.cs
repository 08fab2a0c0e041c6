/*
 * Holds one key group as an editable entity. Most properties skip unchanged values and otherwise
 * call the base class's Changed with their own name. CloneEntity and AssignEntity copy every
 * property through those setters, so the same notifications apply. Compare walks the identifying
 * and data fields one by one. Validate passes Name and Notes to a KeyGroupValidator.
 */
using ElvoTor.Types.Keys;
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.DataModel
{
	public class KeyGroup : SystemIndexedEntity<int>
	{
		#region Members

		private int mIDKeyLine;
		private int mElectronicKeyQty;
		private int mStopLock;
		private int mGroupPosition;
        private KeyStatus mStatus;
        private bool mGroupSIDWrong;
        /// <summary>
        /// Starts from the language manager's text for the "Key_IDExterne" entry. If no
        /// ILanguageManager is registered, or the lookup yields null, the `??` leaves it as an
        /// empty string.
        /// </summary>
        private string mIDExternal = ServiceLocator.Current.GetService<ILanguageManager>()?["Key_IDExterne"] ?? "";
        private string mName = "";
        private string mNotes = "";
		private CLIQAPIFCode mCLIQFCode = CLIQAPIFCode.None;

		#endregion

		#region Construction

		public KeyGroup()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Assigns directly, with no equality check and no Changed call. IDKeyLine below behaves
		/// the same way.
		/// </summary>
		public string IDExternal
		{
			get => mIDExternal;
			set
			{
				mIDExternal = value;
			}
		}
		public int IDKeyLine
		{
			get => mIDKeyLine;
			set
			{
				mIDKeyLine = value;
			}
		}
		public string Name
		{
			get => mName;
			set
			{
				// The guard keeps Changed from firing on a repeat assignment: setting Name to "A"
				// twice notifies once. String `==` compares by ordinal value, so "a" and "A" still
				// count as a change.
				if (mName == value)
				{
					return;
				}

				mName = value;
				Changed(nameof(Name));
			}
		}
        public string Notes
        {
            get => mNotes;
            set
            {
                if (mNotes == value)
                {
                    return;
                }

                mNotes = value;
                Changed(nameof(Notes));
            }
        }
        public bool GroupSIDWrong
        {
            get => mGroupSIDWrong;
            set
            {
                if (mGroupSIDWrong == value)
                {
                    return;
                }

                mGroupSIDWrong = value;
                Changed(nameof(GroupSIDWrong));
            }
        }
        public int ElectronicKeyQty
		{
			get => mElectronicKeyQty;
			set
			{
				if (mElectronicKeyQty == value)
				{
					return;
				}

				mElectronicKeyQty = value;
				Changed(nameof(ElectronicKeyQty));
			}
		}
		/// <summary>
		/// Backed by mStopLock, but the change is reported under the name CLIQGroup.
		/// </summary>
		public int CLIQGroup
		{
			get => mStopLock;
			set
			{
				if (mStopLock == value)
				{
					return;
				}

				mStopLock = value;
				Changed(nameof(CLIQGroup));
			}
		}
		public CLIQAPIFCode CLIQFCode
		{
			get => mCLIQFCode;
			set
			{
				if (mCLIQFCode == value)
				{
					return;
				}

				mCLIQFCode = value;
				Changed(nameof(CLIQFCode));
			}
		}
		public KeyStatus Status
		{
            get => mStatus;
            set
			{
				if (mStatus == value)
				{
					return;
				}

				mStatus = value;
				Changed(nameof(Status));
			}
		}
		public int GroupPosition
		{
			get => mGroupPosition;
			set
			{
				if (mGroupPosition == value)
				{
					return;
				}

				mGroupPosition = value;
				Changed(nameof(GroupPosition));
			}
		}

		#endregion

        #region Methods

        /// <summary>
        /// Declared with `new`, so it hides the base CloneEntity and runs only when called through
        /// a KeyGroup reference. The initializer goes through the setters, so on the fresh object
        /// Changed fires for each notifying property whose source value differs from its field's
        /// starting value.
        /// </summary>
        public new KeyGroup CloneEntity()
        {
            return new KeyGroup
            {
                IDSystem = IDSystem,
                ID = ID,

                // DataModel
                IDExternal = IDExternal,
                IDKeyLine = IDKeyLine,
                Name = Name,
                Notes = Notes,
                ElectronicKeyQty = ElectronicKeyQty,
                CLIQGroup = CLIQGroup,
                CLIQFCode = CLIQFCode,
                Status = Status,
                GroupSIDWrong = GroupSIDWrong,
                GroupPosition = GroupPosition
            };
        }
        /// <summary>
        /// Copies through the setters as well. Only notifying properties whose incoming value
        /// differs from the current one raise Changed; for example, copying a group with the same
        /// Name but new Notes notifies once. A null keyGroup throws NullReferenceException at the
        /// first read.
        /// </summary>
        public void AssignEntity(KeyGroup keyGroup)
        {
            IDSystem = keyGroup.IDSystem;
            ID = keyGroup.ID;

            // DataModel
            IDExternal = keyGroup.IDExternal;
            IDKeyLine = keyGroup.IDKeyLine;
            Name = keyGroup.Name;
            Notes = keyGroup.Notes;
            ElectronicKeyQty = keyGroup.ElectronicKeyQty;
            CLIQGroup = keyGroup.CLIQGroup;
            CLIQFCode = keyGroup.CLIQFCode;
            Status = keyGroup.Status;
            GroupSIDWrong = keyGroup.GroupSIDWrong;
            GroupPosition = keyGroup.GroupPosition;
        }
        /// <summary>
        /// Returns false at the first differing field, checked in the order written below, and true
        /// only if every checked field matches. Strings compare by ordinal value. A null argument
        /// throws NullReferenceException instead of returning false.
        /// </summary>
        public static bool Compare(KeyGroup keyGroup1, KeyGroup keyGroup2)
        {
            if (keyGroup1.IDSystem != keyGroup2.IDSystem)
            {
                return false;
            }

            if (keyGroup1.ID != keyGroup2.ID)
            {
                return false;
            }

            // DataModel
            if (keyGroup1.IDExternal != keyGroup2.IDExternal)
            {
                return false;
            }

            if (keyGroup1.IDKeyLine != keyGroup2.IDKeyLine)
            {
                return false;
            }

            if (keyGroup1.Name != keyGroup2.Name)
            {
                return false;
            }

            if (keyGroup1.Notes != keyGroup2.Notes)
            {
                return false;
            }

            if (keyGroup1.ElectronicKeyQty != keyGroup2.ElectronicKeyQty)
            {
                return false;
            }

            if (keyGroup1.CLIQGroup != keyGroup2.CLIQGroup)
            {
                return false;
            }

            if (keyGroup1.CLIQFCode != keyGroup2.CLIQFCode)
            {
                return false;
            }

            if (keyGroup1.Status != keyGroup2.Status)
            {
                return false;
            }

            if (keyGroup1.GroupSIDWrong != keyGroup2.GroupSIDWrong)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Validator

        /// <summary>
        /// Receives a property name and builds a new KeyGroupValidator on each call. Only Name and
        /// Notes have rules. Any other name, including null, falls to the default branch and gets a
        /// default-constructed CustomValidationResult.
        /// </summary>
        protected override CustomValidationResult Validate(string columnName)
        {
            switch (columnName)
            {
                case nameof(Name):
                    {
                        return new KeyGroupValidator().ValidateName(Name);
                    }
                case nameof(Notes):
                    {
                        return new KeyGroupValidator().ValidateNotes(Notes);
                    }
                default:
                    {
                        return new CustomValidationResult();
                    }
            }
        }

        #endregion
    }
}
