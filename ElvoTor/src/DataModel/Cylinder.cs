/*
 * Holds one cylinder record as a change-tracked data entity: each property setter stores its value
 * in a private backing field and reports the property name through the inherited Changed method.
 * Most setters return early when the new value equals the stored one, so listeners hear only real
 * changes; the two firmware-version setters report on every assignment. Many values come in A and
 * B pairs kept as separate fields. CloneEntity builds a detached copy, AssignEntity overwrites
 * this instance in place, Compare checks two instances field by field, and Validate routes a
 * property name to the matching CylinderValidator check.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using System;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Entity keyed by an int identifier through SystemIndexedEntity; IDSystem and ID come from
    /// that base and are copied and compared alongside this class's own properties.
    /// </summary>
    public class Cylinder : SystemIndexedEntity<int>
    {

        /// <summary>
        /// Backing fields without initializers start at their type's default: zero for the ints and
        /// ASICVersion, false for the flags, and the value 0 for each enum.
        /// </summary>
        private CylinderStatus _Status;
        private CylinderType _Type;
        private int _IDCylinderGroup;
        private int _Position;
        private int _AccessesIndex;

        private CylinderCreationMode _CreationMode;
        private Byte _ASICVersion;

        /// <summary>
        /// Programming mode, group, UID, firmware, list-size and option values are held per side,
        /// with an A field and a B field; a setter for one side never touches the other side's
        /// field.
        /// </summary>
        private CLIQAPIProgrammingMode _ProgrammedModeA;
        private CLIQAPIProgrammingMode _ProgrammedModeB;


        private int _CLIQGroupA;
        private int _CLIQGroupB;
        private int _CLIQUIDA;
        private int _CLIQUIDB;

        private JobElementStatus _JobElementStatus;

        private bool _GroupSIDWrong;
        private bool _UpdateAccessesOnImport;
        private int _IDCLIQCylinderGroupSideA;
        private int _IDCLIQCylinderGroupSideB;
        private int _CylQuantity;

        /// <summary>
        /// Does no work of its own; the field initializers, including the language-manager lookups
        /// below, have already run by the time this body executes.
        /// </summary>
        public Cylinder() : base()
        {

        }

        /// <summary>
        /// Starts as the localized text for the key ss_not_available when ServiceLocator yields an
        /// ILanguageManager and the lookup returns non-null, and otherwise falls back to an empty
        /// string. The lookup runs once per new instance, so a Cylinder built before the language
        /// service is available keeps the empty string.
        /// </summary>
        private string _IDExternal = ServiceLocator.Current.GetService<ILanguageManager>()?["ss_not_available"] ?? "";
        public string IDExternal
        {
            get => _IDExternal;
            set
            {
                // String equality here is by value, so assigning an equal but distinct string
                // raises no notification; null is not rejected and is stored as given.
                if (_IDExternal == value)
                {
                    return;
                }

                _IDExternal = value;
                Changed("IDExternal");
            }
        }

        /// <summary>
        /// Plain text fields default to an empty string rather than null, so Compare and the
        /// validators see empty text until a value is set.
        /// </summary>
        private string _Name = "";
        public string Name
        {
            get => _Name;
            set
            {
                if (_Name == value)
                {
                    return;
                }

                _Name = value;
                Changed("Name");
            }
        }

        private string _SecondName = "";
        public string SecondName
        {
            get => _SecondName;
            set
            {
                if (_SecondName == value)
                {
                    return;
                }

                _SecondName = value;
                Changed("SecondName");
            }
        }

        private string _Marking = "";
        public string Marking
        {
            get => _Marking;
            set
            {
                if (_Marking == value)
                {
                    return;
                }

                _Marking = value;
                Changed("Marking");
            }
        }

        private string _AltMarking = "";
        public string AltMarking
        {
            get => _AltMarking;
            set
            {
                if (_AltMarking == value)
                {
                    return;
                }

                _AltMarking = value;
                Changed("AltMarking");
            }
        }

        public CylinderStatus Status
        {
            get => _Status;
            set
            {
                if (_Status == value)
                {
                    return;
                }

                _Status = value;
                Changed("Status");
            }
        }

        public CylinderType Type
        {
            get => _Type;
            set
            {
                if (_Type == value)
                {
                    return;
                }

                _Type = value;
                Changed("Type");
            }
        }

        private string _Color = "";
        public string Color
        {
            get => _Color;
            set
            {
                if (_Color == value)
                {
                    return;
                }

                _Color = value;
                Changed("Color");
            }
        }

        /// <summary>
        /// Both lengths default to the same not-available text as IDExternal rather than an empty
        /// string, so an untouched cylinder carries that localized marker in LengthA and LengthB.
        /// </summary>
        private string _LengthA = ServiceLocator.Current.GetService<ILanguageManager>()?["ss_not_available"] ?? "";
        public string LengthA
        {
            get => _LengthA;
            set
            {
                if (_LengthA == value)
                {
                    return;
                }

                _LengthA = value;
                Changed("LengthA");
            }
        }

        private string _LengthB = ServiceLocator.Current.GetService<ILanguageManager>()?["ss_not_available"] ?? "";
        public string LengthB
        {
            get => _LengthB;
            set
            {
                if (_LengthB == value)
                {
                    return;
                }

                _LengthB = value;
                Changed("LengthB");
            }
        }

        /// <summary>
        /// IDCylinderGroup, Position and AccessesIndex are plain ints with no range check here; any
        /// value, negatives included, is stored and reported.
        /// </summary>
        public int IDCylinderGroup
        {
            get => _IDCylinderGroup;
            set
            {
                if (_IDCylinderGroup == value)
                {
                    return;
                }

                _IDCylinderGroup = value;
                Changed("IDCylinderGroup");
            }
        }

        public int Position
        {
            get => _Position;
            set
            {
                if (_Position == value)
                {
                    return;
                }

                _Position = value;
                Changed("Position");
            }
        }

        public int AccessesIndex
        {
            get => _AccessesIndex;
            set
            {
                if (_AccessesIndex == value)
                {
                    return;
                }

                _AccessesIndex = value;
                Changed("AccessesIndex");
            }
        }

        private string _Notes = "";
        public string Notes
        {
            get => _Notes;
            set
            {
                if (_Notes == value)
                {
                    return;
                }

                _Notes = value;
                Changed("Notes");
            }
        }

        public CylinderCreationMode CreationMode
        {
            get => _CreationMode;
            set
            {
                if (_CreationMode == value)
                {
                    return;
                }

                _CreationMode = value;
                Changed("CreationMode");
            }
        }

        /// <summary>
        /// A single byte for the whole cylinder, not split by side, so it holds 0 to 255.
        /// </summary>
        public Byte ASICVersion
        {
            get => _ASICVersion;
            set
            {
                if (_ASICVersion == value)
                {
                    return;
                }

                _ASICVersion = value;
                Changed("ASICVersion");
            }
        }

        /// <summary>
        /// Starts at CLIQAPIFCode.None explicitly, unlike the enum fields declared at the top,
        /// which rely on their default value.
        /// </summary>
        private CLIQAPIFCode _CLIQFCode = CLIQAPIFCode.None;
        public CLIQAPIFCode CLIQFCode
        {
            get => _CLIQFCode;
            set
            {
                if (_CLIQFCode == value)
                {
                    return;
                }

                _CLIQFCode = value;
                Changed("CLIQFCode");
            }
        }

        public CLIQAPIProgrammingMode ProgrammedModeA
        {
            get => _ProgrammedModeA;
            set
            {
                if (_ProgrammedModeA == value)
                {
                    return;
                }

                _ProgrammedModeA = value;
                Changed("ProgrammedModeA");
            }
        }

        public CLIQAPIProgrammingMode ProgrammedModeB
        {
            get => _ProgrammedModeB;
            set
            {
                if (_ProgrammedModeB == value)
                {
                    return;
                }

                _ProgrammedModeB = value;
                Changed("ProgrammedModeB");
            }
        }

        /// <summary>
        /// Group and UID values for each side are separate ints; changing CLIQGroupA raises only
        /// CLIQGroupA and leaves CLIQUIDA and the B side untouched.
        /// </summary>
        public int CLIQGroupA
        {
            get => _CLIQGroupA;
            set
            {
                if (_CLIQGroupA == value)
                {
                    return;
                }

                _CLIQGroupA = value;
                Changed("CLIQGroupA");
            }
        }

        public int CLIQGroupB
        {
            get => _CLIQGroupB;
            set
            {
                if (_CLIQGroupB == value)
                {
                    return;
                }

                _CLIQGroupB = value;
                Changed("CLIQGroupB");
            }
        }

        public int CLIQUIDA
        {
            get => _CLIQUIDA;
            set
            {
                if (_CLIQUIDA == value)
                {
                    return;
                }

                _CLIQUIDA = value;
                Changed("CLIQUIDA");
            }
        }

        public int CLIQUIDB
        {
            get => _CLIQUIDB;
            set
            {
                if (_CLIQUIDB == value)
                {
                    return;
                }

                _CLIQUIDB = value;
                Changed("CLIQUIDB");
            }
        }

        /// <summary>
        /// Each side gets its own FirmwareVersion instance at construction, so the property is not
        /// null on a new cylinder and AssignEntity can copy into it in place.
        /// </summary>
        private FirmwareVersion _FirmwareVersionA = new FirmwareVersion();
        public FirmwareVersion FirmwareVersionA
        {
            get => _FirmwareVersionA;
            set
            {
                // No equality check here: assigning any value, even the instance already held,
                // stores it and raises Changed, unlike the other setters.
                _FirmwareVersionA = value;
                Changed("FirmwareVersionA");
            }
        }

        private FirmwareVersion _FirmwareVersionB = new FirmwareVersion();
        public FirmwareVersion FirmwareVersionB
        {
            get => _FirmwareVersionB;
            set
            {
                _FirmwareVersionB = value;
                Changed("FirmwareVersionB");
            }
        }

        public JobElementStatus JobElementStatus
        {
            get => _JobElementStatus;
            set
            {
                if (_JobElementStatus == value)
                {
                    return;
                }

                _JobElementStatus = value;
                Changed("JobElementStatus");
            }
        }

        /// <summary>
        /// Job element status and these notes are copied and compared with the rest, but neither
        /// has a case in Validate.
        /// </summary>
        private string _StatusChangedNotes = "";

        public string StatusChangedNotes
        {
            get => _StatusChangedNotes;
            set
            {
                if (_StatusChangedNotes == value)
                {
                    return;
                }

                _StatusChangedNotes = value;
                Changed("StatusChangedNotes");
            }
        }

        /// <summary>
        /// Created per instance, so two new cylinders do not share one list-size object;
        /// CloneEntity and AssignEntity go through the sub-object's own CloneEntity and
        /// AssignEntity rather than copying this reference.
        /// </summary>
        private CylinderListSizes _ListSizesA = new CylinderListSizes();

        public CylinderListSizes ListSizesA
        {
            get => _ListSizesA;
            set
            {
                // Setting the instance already held returns here silently; any other instance is
                // decided by the == result for this type.
                if (_ListSizesA == value)
                {
                    return;
                }

                _ListSizesA = value;
                Changed("ListSizesA");
            }
        }

        private CylinderListSizes _ListSizesB = new CylinderListSizes();

        public CylinderListSizes ListSizesB
        {
            get => _ListSizesB;
            set
            {
                if (_ListSizesB == value)
                {
                    return;
                }

                _ListSizesB = value;
                Changed("ListSizesB");
            }
        }

        /// <summary>
        /// DateTime.MinValue is the starting value before any timestamp is assigned; Compare treats
        /// it like any other value.
        /// </summary>
        private DateTime _LastAuditTrailSavingDateTime = DateTime.MinValue;

        public DateTime LastAuditTrailSavingDateTime
        {
            get => _LastAuditTrailSavingDateTime;
            set
            {
                if (_LastAuditTrailSavingDateTime == value)
                {
                    return;
                }

                _LastAuditTrailSavingDateTime = value;
                Changed("LastAuditTrailSavingDateTime");
            }
        }

        private string _ArticleNumber = "";
        public string ArticleNumber
        {
            get => _ArticleNumber;
            set
            {
                if (_ArticleNumber == value)
                {
                    return;
                }

                _ArticleNumber = value;
                Changed("ArticleNumber");
            }
        }

        /// <summary>
        /// Each side's options object is built from its own fresh eight-byte array, so the A and B
        /// sides do not share a buffer at construction.
        /// </summary>
        private CLIQAPICOptions _COptionsA = new CLIQAPICOptions(new byte[8]);
        public CLIQAPICOptions COptionsA
        {
            get => _COptionsA;
            set
            {
                if (_COptionsA == value)
                {
                    return;
                }

                _COptionsA = value;
                Changed("COptionsA"); 
            }
        }

        private CLIQAPICOptions _COptionsB = new CLIQAPICOptions(new byte[8]);
        public CLIQAPICOptions COptionsB
        {
            get => _COptionsB;
            set
            {
                if (_COptionsB == value)
                {
                    return;
                }

                _COptionsB = value;
                Changed("COptionsB");
            }
        }

        public bool GroupSIDWrong
        {
            get => _GroupSIDWrong;
            set
            {
                if (_GroupSIDWrong == value)
                {
                    return;
                }

                _GroupSIDWrong = value;
                Changed("GroupSIDWrong");
            }
        }

		public bool UpdateAccessesOnImport
        {
			get => _UpdateAccessesOnImport;
			set
			{
                if (_UpdateAccessesOnImport == value)
                {
                    return;
                }

                _UpdateAccessesOnImport = value;
                Changed("UpdateAccessesOnImport");
            }
		}
        /// <summary>
        /// Side A and side B each hold their own group identifier, separate from IDCylinderGroup
        /// above.
        /// </summary>
        public int IDCLIQCylinderGroupSideA
        {
            get => _IDCLIQCylinderGroupSideA;
            set
            {
                if (_IDCLIQCylinderGroupSideA == value)
                {
                    return;
                }

                _IDCLIQCylinderGroupSideA = value;
                Changed("IDCLIQCylinderGroupSideA");
            }
        }

        public int IDCLIQCylinderGroupSideB
        {
                get => _IDCLIQCylinderGroupSideB;
                set
                {
                    if (_IDCLIQCylinderGroupSideB == value)
                    {
                        return;
                    }

                    _IDCLIQCylinderGroupSideB = value;
                    Changed("IDCLIQCylinderGroupSideB");
                }
        }

		/// <summary>
		/// Stored without a range check, so zero or negative counts pass through unchanged.
		/// </summary>
		public int CylQuantity
        {
			get => _CylQuantity;
			set
			{
				if (_CylQuantity == value)
				{
					return;
				}

				_CylQuantity = value;
                Changed("CylQuantity");
            }
		}

        /// <summary>
        /// The backing field is lower-case, but the setter raises Changed with the property name
        /// LockType, which is the name listeners receive.
        /// </summary>
        private string _lockType = "";

		public string LockType
        {
			get => _lockType;
			set
			{
				if (_lockType == value)
				{
					return;
				}

				_lockType = value;
				Changed("LockType");
			}
		}

		/// <summary>
		/// Returns a new Cylinder whose properties are set through an object initializer, so each
		/// setter runs on the new instance and raises Changed wherever the copied value differs
		/// from that instance's starting value. Value and string properties are copied directly;
		/// the firmware versions, list sizes and option objects come from their own CloneEntity
		/// instead of being shared by reference.
		/// </summary>
		public Cylinder CloneEntity()
        {
            // Example: cloning a cylinder whose Name is "Door 1" makes the new object's Name
            // setter see "" against "Door 1" and raise Changed("Name") on the clone, while a
            // property still equal to its starting value, such as an empty Notes, raises nothing.
            return new Cylinder
            {
                IDSystem = IDSystem,
                ID = ID,
                IDExternal = IDExternal,

                Name = Name,
                SecondName = SecondName,

                Marking = Marking,
                AltMarking = AltMarking,
                Status = Status,
                Type = Type,
                Color = Color,
                LengthA = LengthA,
                LengthB = LengthB,

                IDCylinderGroup = IDCylinderGroup,
                Position = Position,
                AccessesIndex = AccessesIndex,

                Notes = Notes,

                CreationMode = CreationMode,
                ASICVersion = ASICVersion,

                CLIQFCode = CLIQFCode,

                ProgrammedModeA = ProgrammedModeA,
                ProgrammedModeB = ProgrammedModeB,

                CLIQGroupA = CLIQGroupA,
                CLIQGroupB = CLIQGroupB,

                CLIQUIDA = CLIQUIDA,
                CLIQUIDB = CLIQUIDB,

                FirmwareVersionA = FirmwareVersionA.CloneEntity(),
                FirmwareVersionB = FirmwareVersionB.CloneEntity(),

                JobElementStatus = JobElementStatus,
                StatusChangedNotes = StatusChangedNotes,

                ListSizesA = ListSizesA.CloneEntity(),
                ListSizesB = ListSizesB.CloneEntity(),

                LastAuditTrailSavingDateTime = LastAuditTrailSavingDateTime,

                ArticleNumber = ArticleNumber,

                COptionsA = COptionsA.CloneEntity(),
                COptionsB = COptionsB.CloneEntity(),

                GroupSIDWrong = GroupSIDWrong,

                IDCLIQCylinderGroupSideA = IDCLIQCylinderGroupSideA,
                IDCLIQCylinderGroupSideB = IDCLIQCylinderGroupSideB,

                CylQuantity = CylQuantity,
				LockType = LockType

			};
        }

        /// <summary>
        /// Overwrites this instance from the given cylinder through the setters, so only properties
        /// whose values actually differ raise Changed. A null argument fails with a
        /// NullReferenceException at the first read.
        /// </summary>
        public void AssignEntity(Cylinder cylinder)
        {
            // IDSystem and ID are assigned first, so listeners reacting to the later notifications
            // already see the new identity.
            IDSystem = cylinder.IDSystem;
            ID = cylinder.ID;
            IDExternal = cylinder.IDExternal;

            Name = cylinder.Name;
            SecondName = cylinder.SecondName;

            Marking = cylinder.Marking;
            AltMarking = cylinder.AltMarking;
            Status = cylinder.Status;
            Type = cylinder.Type;
            Color = cylinder.Color;
            LengthA = cylinder.LengthA;
            LengthB = cylinder.LengthB;

            IDCylinderGroup = cylinder.IDCylinderGroup;
            Position = cylinder.Position;
            AccessesIndex = cylinder.AccessesIndex;

            Notes = cylinder.Notes;

            CreationMode = cylinder.CreationMode;
            ASICVersion = cylinder.ASICVersion;

            CLIQFCode = cylinder.CLIQFCode;

            ProgrammedModeA = cylinder.ProgrammedModeA;
            ProgrammedModeB = cylinder.ProgrammedModeB;

            CLIQGroupA = cylinder.CLIQGroupA;
            CLIQGroupB = cylinder.CLIQGroupB;

            CLIQUIDA = cylinder.CLIQUIDA;
            CLIQUIDB = cylinder.CLIQUIDB;

            // The firmware version objects are not replaced: their contents are copied into the
            // instances this cylinder already holds, so outside references to FirmwareVersionA or
            // FirmwareVersionB stay attached and the always-notifying setter is not called.
            FirmwareVersionA.AssignEntity(cylinder.FirmwareVersionA);
            FirmwareVersionB.AssignEntity(cylinder.FirmwareVersionB);

            JobElementStatus = cylinder.JobElementStatus;
            StatusChangedNotes = cylinder.StatusChangedNotes;

            // Same in-place copy for the list sizes; the ListSizesA and ListSizesB setters are not
            // called, so this cylinder raises no notification under those names here.
            ListSizesA.AssignEntity(cylinder.ListSizesA);
            ListSizesB.AssignEntity(cylinder.ListSizesB);

            LastAuditTrailSavingDateTime = cylinder.LastAuditTrailSavingDateTime;

            ArticleNumber = cylinder.ArticleNumber;

            // Option objects are also copied in place, keeping each side's existing
            // CLIQAPICOptions instance.
            COptionsA.AssignEntity(cylinder.COptionsA);
            COptionsB.AssignEntity(cylinder.COptionsB);

            GroupSIDWrong = cylinder.GroupSIDWrong;

            IDCLIQCylinderGroupSideA = cylinder.IDCLIQCylinderGroupSideA;
            IDCLIQCylinderGroupSideB = cylinder.IDCLIQCylinderGroupSideB;

            CylQuantity = cylinder.CylQuantity;
			LockType = cylinder.LockType;
		}

        /// <summary>
        /// Static field-by-field equality that stops at the first mismatch and returns false.
        /// Strings, ints and enums compare by value, and the nested firmware, list-size and option
        /// objects are handed to their own static Compare. Both arguments must be non-null, since
        /// the first check reads IDSystem from each.
        /// </summary>
        public static bool Compare(Cylinder cylinder1, Cylinder cylinder2)
        {
            // Identity fields are checked first, so two records with different IDs are rejected
            // before any text is compared.
            if (cylinder1.IDSystem != cylinder2.IDSystem)
            {
                return false;
            }

            if (cylinder1.ID != cylinder2.ID)
            {
                return false;
            }

            if (cylinder1.IDExternal != cylinder2.IDExternal)
            {
                return false;
            }

            if (cylinder1.Name != cylinder2.Name)
            {
                return false;
            }

            if (cylinder1.SecondName != cylinder2.SecondName)
            {
                return false;
            }

            if (cylinder1.Marking != cylinder2.Marking)
            {
                return false;
            }

            if (cylinder1.AltMarking != cylinder2.AltMarking)
            {
                return false;
            }

            if (cylinder1.Status != cylinder2.Status)
            {
                return false;
            }

            if (cylinder1.Type != cylinder2.Type)
            {
                return false;
            }

            if (cylinder1.Color != cylinder2.Color)
            {
                return false;
            }

            if (cylinder1.LengthA != cylinder2.LengthA)
            {
                return false;
            }

            if (cylinder1.LengthB != cylinder2.LengthB)
            {
                return false;
            }

            if (cylinder1.IDCylinderGroup != cylinder2.IDCylinderGroup)
            {
                return false;
            }

            if (cylinder1.Position != cylinder2.Position)
            {
                return false;
            }

            if (cylinder1.AccessesIndex != cylinder2.AccessesIndex)
            {
                return false;
            }

            if (cylinder1.Notes != cylinder2.Notes)
            {
                return false;
            }

            if (cylinder1.CreationMode != cylinder2.CreationMode)
            {
                return false;
            }

            if (cylinder1.ASICVersion != cylinder2.ASICVersion)
            {
                return false;
            }

            if (cylinder1.CLIQFCode != cylinder2.CLIQFCode)
            {
                return false;
            }

            if (cylinder1.ProgrammedModeA != cylinder2.ProgrammedModeA)
            {
                return false;
            }

            if (cylinder1.ProgrammedModeB != cylinder2.ProgrammedModeB)
            {
                return false;
            }

            if (cylinder1.CLIQGroupA != cylinder2.CLIQGroupA)
            {
                return false;
            }

            if (cylinder1.CLIQGroupB != cylinder2.CLIQGroupB)
            {
                return false;
            }

            if (cylinder1.CLIQUIDA != cylinder2.CLIQUIDA)
            {
                return false;
            }

            if (cylinder1.CLIQUIDB != cylinder2.CLIQUIDB)
            {
                return false;
            }

            // Firmware versions are compared through FirmwareVersion.Compare rather than by
            // reference, so two distinct instances can still match.
            if (!FirmwareVersion.Compare(cylinder1.FirmwareVersionA, cylinder2.FirmwareVersionA))
            {
                return false;
            }

            if (!FirmwareVersion.Compare(cylinder1.FirmwareVersionB, cylinder2.FirmwareVersionB))
            {
                return false;
            }

            if (cylinder1.JobElementStatus != cylinder2.JobElementStatus)
            {
                return false;
            }

            if (cylinder1.StatusChangedNotes != cylinder2.StatusChangedNotes)
            {
                return false;
            }

            if (!CylinderListSizes.Compare(cylinder1.ListSizesA, cylinder2.ListSizesA))
            {
                return false;
            }

            if (!CylinderListSizes.Compare(cylinder1.ListSizesB, cylinder2.ListSizesB))
            {
                return false;
            }

            // DateTime equality compares ticks and ignores Kind, so equal tick counts match even
            // if one value is marked UTC and the other local.
            if (cylinder1.LastAuditTrailSavingDateTime != cylinder2.LastAuditTrailSavingDateTime)
            {
                return false;
            }

            if (cylinder1.ArticleNumber != cylinder2.ArticleNumber)
            {
                return false;
            }

            if (!CLIQAPICOptions.Compare(cylinder1.COptionsA, cylinder2.COptionsA))
            {
                return false;
            }

            if (!CLIQAPICOptions.Compare(cylinder1.COptionsB, cylinder2.COptionsB))
            {
                return false;
            }

            if (cylinder1.GroupSIDWrong != cylinder2.GroupSIDWrong)
            {
                return false;
            }

            if (cylinder1.IDCLIQCylinderGroupSideA != cylinder2.IDCLIQCylinderGroupSideA)
            {
                return false;
            }

            if (cylinder1.IDCLIQCylinderGroupSideB != cylinder2.IDCLIQCylinderGroupSideB)
            {
                return false;
            }

            if (cylinder1.CylQuantity != cylinder2.CylQuantity)
            {
                return false;
            }

			if (cylinder1.LockType != cylinder2.LockType)
			{
				return false;
			}

			// Reached only when none of the checks above found a difference.
			return true;
        }

        #region Validation

        /// <summary>
        /// Public entry point that forwards to the protected Validate override, letting code
        /// outside the class hierarchy ask for the result for one named property.
        /// </summary>
        public CustomValidationResult ValidateCylinder(string columnName)
        {
            return Validate(columnName);
        }

        /// <summary>
        /// Picks a check by the property name passed in; the switch matches exact, case-sensitive
        /// strings, so "name" or an unknown column falls through to the default result. A new
        /// CylinderValidator is created on each call.
        /// </summary>
        protected override CustomValidationResult Validate(string columnName)
        {
            switch (columnName)
            {
                // Each matched name hands the current property value, not the column name, to a
                // dedicated validator method.
                case "Name":
                    return new CylinderValidator().ValidateName(Name);

                case "SecondName":
                    return new CylinderValidator().ValidateSecondName(SecondName);

                case "Marking":
                    return new CylinderValidator().ValidateMarking(Marking);

                case "AltMarking":
                    return new CylinderValidator().ValidateAltMarking(AltMarking);

                case "Color":
                    return new CylinderValidator().ValidateColor(Color);

                // Both length properties share ValidateLength; which side was checked is known
                // only from the columnName the caller passed in.
                case "LengthA":
                    return new CylinderValidator().ValidateLength(LengthA);

                case "LengthB":
                    return new CylinderValidator().ValidateLength(LengthB);

                case "Notes":
                    return new CylinderValidator().ValidateNotes(Notes);

                case "ArticleNumber":
                    return new CylinderValidator().ValidateArticleNumber(ArticleNumber);
            }

            // Properties without a case above, such as Status, the IDs and LockType, get a default
            // CustomValidationResult; what that result means is decided by that type.
            return new CustomValidationResult();
        }

        #endregion
    }
}
