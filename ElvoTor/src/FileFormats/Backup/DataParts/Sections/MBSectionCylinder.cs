/*
 * Flattens a cylinder into strings, numbers, a flag and byte arrays so it can be written to a
 * backup and later turned back into a cylinder. GetData reads every value from a
 * DataModel.Cylinder on the source side. SaveData, on the restore side, rebuilds a Cylinder with
 * one object initializer and passes it to CylindersTransceiver.CreateCylinder. Nested values are
 * split: each firmware version becomes three ints per side, and the option and list-size objects
 * become raw byte arrays. The private fields, reached through pass-through properties, are the
 * only state the two methods share.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Backup record for one cylinder. GetData copies it out of a live DataModel.Cylinder, and
    /// SaveData builds a new cylinder from it and creates it in the store. Enum-typed values are
    /// kept as bytes, and the audit timestamp is kept as a formatted string.
    /// </summary>
    public class MBSectionCylinder : MBDataPart
    {
        private int mIDSystem;
        /// <summary>
        /// SaveData writes this ID back as the new cylinder's ID. Restoring the same record twice
        /// into one system therefore presents the same ID to CreateCylinder both times.
        /// </summary>
        private int mID;
        /// <summary>
        /// Unlike the other strings, this one gets its default from a call rather than a literal.
        /// GetData then replaces it with the cylinder's own value.
        /// </summary>
        private string mIDExternal;
        /// <summary>
        /// Holds the cylinder-group ID from the source system. It is written back unchanged on
        /// restore, so it only resolves if a group with this ID exists in the target system.
        /// </summary>
        private int mIDCylinderGroup; // FK

        private string mName;
        private string mSecondName;
        private string mMarking;
        private string mAltMarking;

        /// <summary>
        /// This is one of six enum-backed bytes, along with Status, CreationMode, CLIQFCode,
        /// ProgrammedModeA/B and JobElementStatus. Each is narrowed by a cast in GetData and
        /// widened by a cast to its own enum type in SaveData, so the two casts must stay paired.
        /// </summary>
        private byte mType;
        private string mColor;

        /// <summary>
        /// Both lengths are copied as they are in both directions, with no parsing or conversion
        /// between them.
        /// </summary>
        private string mLengthA;
        private string mLengthB;

        private string mNotes;

        private byte mStatus;

        private byte mCreationMode;

        private byte mCLIQFCode;

        /// <summary>
        /// The per-side CLIQ group and UID values, and the position, pass through unchanged in both
        /// GetData and SaveData.
        /// </summary>
        private int mCLIQGroupA;
        private int mCLIQGroupB;
        private int mCLIQUIDA;
        private int mCLIQUIDB;
        private int mPosition;

        private byte mProgrammedModeA;
        private byte mProgrammedModeB;
        /// <summary>
        /// This byte is assigned without a cast in both GetData and SaveData, unlike the
        /// enum-backed bytes above it.
        /// </summary>
        private byte mASICVersion;

        /// <summary>
        /// Each firmware version is held as three ints per side. SaveData puts them back into the
        /// version objects the new Cylinder already holds.
        /// </summary>
        private int mFirmwareVersionAMajor;
        private int mFirmwareVersionAMinor;
        private int mFirmwareVersionAStamp;

        private int mFirmwareVersionBMajor;
        private int mFirmwareVersionBMinor;
        private int mFirmwareVersionBStamp;

        private int mAccessesIndex;

        private byte mJobElementStatus;

        private string mStatusChangedNotes;

        /// <summary>
        /// This is the text form of the audit timestamp. GetData and SaveData both get the format
        /// from the same call with the same argument, and both pass InvariantCulture, so the text
        /// does not depend on the current machine's culture.
        /// </summary>
        private string mLastAuditTrailSavingDateTime;

        private string mArticleNumber;

        private bool mGroupSIDWrong;

        /// <summary>
        /// Each side (A/B) has its own option bytes. On restore, every byte equal to 0x1F is
        /// replaced by 0 before the options object is built.
        /// </summary>
        private byte[] mCOptionsA;
        /// <summary>
        /// Side B is handled like side A. SaveData works on a copy made by Select and ToArray, so
        /// the stored array keeps its 0x1F bytes. For example, {0x01, 0x1F, 0x1F, 0x02, 0, 0, 0, 0}
        /// reaches CLIQAPICOptions as {0x01, 0x00, 0x00, 0x02, 0, 0, 0, 0}.
        /// </summary>
        private byte[] mCOptionsB;

        /// <summary>
        /// This holds the raw output of CylinderListSizes.GetBytes. On restore it is handed
        /// unchanged to the CylinderListSizes constructor, with no length check in this record.
        /// </summary>
        private byte[] mListSizesA;
        private byte[] mListSizesB;

        /// <summary>
        /// Like IDCylinderGroup, these per-side group IDs are written back as stored, with no
        /// remapping to the target system.
        /// </summary>
        private int mIDCLIQCylinderGroupSideA;
        private int mIDCLIQCylinderGroupSideB;

        private int mCylQuantity;

        private string mLockType;

        /// <summary>
        /// The constructor gives every string a non-null value and every array a fixed size, so an
        /// element missing from the file leaves a defined default. LastAuditTrailSavingDateTime is
        /// the exception: it stays null here, and SaveData would then throw from
        /// DateTime.ParseExact.
        /// </summary>
        public MBSectionCylinder() :
            base()
        {
            // Numeric fields and enum bytes start at zero and the flag starts at false. A record
            // that GetData never fills is therefore restored with zero IDs and with each enum's
            // zero value.
            IDSystem = 0;
            ID = 0;
            // The value comes from the call shown here rather than an empty literal. It is the
            // only string default set this way.
            IDExternal = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(75196);
            IDCylinderGroup = 0;
            Name = "";
            SecondName = "";
            Marking = "";
            AltMarking = "";
            Type = 0;
            Color = "";
            LengthA = "";
            LengthB = "";
            Notes = "";
            Status = 0;
            CreationMode = 0;
            CLIQFCode = 0;
            CLIQGroupA = 0;
            CLIQGroupB = 0;
            CLIQUIDA = 0;
            CLIQUIDB = 0;
            Position = 0;
            ProgrammedModeA = 0;
            ProgrammedModeB = 0;
            ASICVersion = 0;
            FirmwareVersionAMajor = 0;
            FirmwareVersionAMinor = 0;
            FirmwareVersionAStamp = 0;
            FirmwareVersionBMajor = 0;
            FirmwareVersionBMinor = 0;
            FirmwareVersionBStamp = 0;            
            AccessesIndex = 0;
            JobElementStatus = 0;
            StatusChangedNotes = "";
            ArticleNumber = "";
            GroupSIDWrong = false;

            // Eight zero bytes per side. A record restored with these defaults gives
            // CLIQAPICOptions eight zeros, because the 0x1F replacement in SaveData leaves zero
            // bytes alone.
            COptionsA = new byte[8];
            COptionsB = new byte[8];

            ListSizesA = new byte[24];
            ListSizesB = new byte[24];

            IDCLIQCylinderGroupSideA = 0;
            IDCLIQCylinderGroupSideB = 0;

            CylQuantity = 0;

            LockType = "";

            // These assignments replace the 24-byte arrays set above, so a new instance ends up
            // with 32-byte list-size arrays.
            ListSizesA = new byte[32];
            ListSizesB = new byte[32];
        }

        /// <summary>
        /// This and every property below are plain accessors with no validation. Null strings, null
        /// arrays and arrays of any length are stored as given, and GetData and SaveData work
        /// through these properties rather than the fields.
        /// </summary>
        public int IDSystem
        {
            get
            {
                return mIDSystem;
            }
            set
            {
                mIDSystem = value;
            }
        }

        public int ID
        {
            get
            {
                return mID;
            }
            set
            {
                mID = value;
            }
        }

        public string IDExternal
        {
            get
            {
                return mIDExternal;
            }
            set
            {
                mIDExternal = value;
            }
        }

        public int IDCylinderGroup
        {
            get
            {
                return mIDCylinderGroup;
            }
            set
            {
                mIDCylinderGroup = value;
            }
        }

        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        public string SecondName
        {
            get
            {
                return mSecondName;
            }
            set
            {
                mSecondName = value;
            }
        }

        public string Marking
        {
            get
            {
                return mMarking;
            }
            set
            {
                mMarking = value;
            }
        }

        public string AltMarking
        {
            get
            {
                return mAltMarking;
            }
            set
            {
                mAltMarking = value;
            }
        }

        public byte Type
        {
            get
            {
                return mType;
            }
            set
            {
                mType = value;
            }
        }

        public string Color
        {
            get
            {
                return mColor;
            }
            set
            {
                mColor = value;
            }
        }

        public string LengthA
        {
            get
            {
                return mLengthA;
            }
            set
            {
                mLengthA = value;
            }
        }

        public string LengthB
        {
            get
            {
                return mLengthB;
            }
            set
            {
                mLengthB = value;
            }
        }

        public string Notes
        {
            get
            {
                return mNotes;
            }
            set
            {
                mNotes = value;
            }
        }

        public byte Status
        {
            get
            {
                return mStatus;
            }
            set
            {
                mStatus = value;
            }
        }

        public byte CreationMode
        {
            get
            {
                return mCreationMode;
            }
            set
            {
                mCreationMode = value;
            }
        }

        public byte CLIQFCode
        {
            get
            {
                return mCLIQFCode;
            }
            set
            {
                mCLIQFCode = value;
            }
        }

        public int CLIQGroupA
        {
            get
            {
                return mCLIQGroupA;
            }
            set
            {
                mCLIQGroupA = value;
            }
        }

        public int CLIQGroupB
        {
            get
            {
                return mCLIQGroupB;
            }
            set
            {
                mCLIQGroupB = value;
            }
        }

        public int CLIQUIDA
        {
            get
            {
                return mCLIQUIDA;
            }
            set
            {
                mCLIQUIDA = value;
            }
        }

        public int CLIQUIDB
        {
            get
            {
                return mCLIQUIDB;
            }
            set
            {
                mCLIQUIDB = value;
            }
        }

        public int Position
        {
            get
            {
                return mPosition;
            }
            set
            {
                mPosition = value;
            }
        }

        public byte ProgrammedModeA
        {
            get
            {
                return mProgrammedModeA;
            }
            set
            {
                mProgrammedModeA = value;
            }
        }

        public byte ProgrammedModeB
        {
            get
            {
                return mProgrammedModeB;
            }
            set
            {
                mProgrammedModeB = value;
            }
        }

        public byte ASICVersion
        {
            get
            {
                return mASICVersion;
            }
            set
            {
                mASICVersion = value;
            }
        }

        public int FirmwareVersionAMajor
        {
            get
            {
                return mFirmwareVersionAMajor;
            }
            set
            {
                mFirmwareVersionAMajor = value;
            }
        }

        public int FirmwareVersionAMinor
        {
            get
            {
                return mFirmwareVersionAMinor;
            }
            set
            {
                mFirmwareVersionAMinor = value;
            }
        }

        public int FirmwareVersionAStamp
        {
            get
            {
                return mFirmwareVersionAStamp;
            }
            set
            {
                mFirmwareVersionAStamp = value;
            }
        }

        public int FirmwareVersionBMajor
        {
            get
            {
                return mFirmwareVersionBMajor;
            }
            set
            {
                mFirmwareVersionBMajor = value;
            }
        }

        public int FirmwareVersionBMinor
        {
            get
            {
                return mFirmwareVersionBMinor;
            }
            set
            {
                mFirmwareVersionBMinor = value;
            }
        }

        public int FirmwareVersionBStamp
        {
            get
            {
                return mFirmwareVersionBStamp;
            }
            set
            {
                mFirmwareVersionBStamp = value;
            }
        }

        public int AccessesIndex
        {
            get
            {
                return mAccessesIndex;
            }
            set
            {
                mAccessesIndex = value;
            }
        }

        public byte JobElementStatus
        {
            get
            {
                return mJobElementStatus;
            }
            set
            {
                mJobElementStatus = value;
            }
        }

        public string StatusChangedNotes
        {
            get
            {
                return mStatusChangedNotes;
            }
            set
            {
                mStatusChangedNotes = value;
            }
        }

        /// <summary>
        /// SaveData parses this text with DateTime.ParseExact. Text that does not match the format
        /// exactly makes ParseExact throw FormatException, and null makes it throw
        /// ArgumentNullException, in both cases before CreateCylinder runs.
        /// </summary>
        public string LastAuditTrailSavingDateTime
        {
            get
            {
                return mLastAuditTrailSavingDateTime;
            }
            set
            {
                mLastAuditTrailSavingDateTime = value;
            }
        }

        public string ArticleNumber
        {
            get
            {
                return mArticleNumber;
            }
            set
            {
                mArticleNumber = value;
            }
        }

        public bool GroupSIDWrong
        {
            get
            {
                return mGroupSIDWrong;
            }
            set
            {
                mGroupSIDWrong = value;
            }
        }

        /// <summary>
        /// SaveData runs Select over this array. If it is null, SaveData throws
        /// ArgumentNullException and the cylinder is not created.
        /// </summary>
        public byte[] COptionsA
        {
            get
            {
                return mCOptionsA;
            }
            set
            {
                mCOptionsA = value;
            }
        }

        public byte[] COptionsB
        {
            get
            {
                return mCOptionsB;
            }
            set
            {
                mCOptionsB = value;
            }
        }

        /// <summary>
        /// Whatever array is set here reaches the CylinderListSizes constructor in SaveData as it
        /// is.
        /// </summary>
        public byte[] ListSizesA
        {
            get
            {
                return mListSizesA;
            }
            set
            {
                mListSizesA = value;
            }
        }

        public byte[] ListSizesB
        {
            get
            {
                return mListSizesB;
            }
            set
            {
                mListSizesB = value;
            }
        }

        public int IDCLIQCylinderGroupSideA
        {
            get
            {
                return mIDCLIQCylinderGroupSideA;
            }
            set
            {
                mIDCLIQCylinderGroupSideA = value;
            }
        }

        public int IDCLIQCylinderGroupSideB
        {
            get
            {
                return mIDCLIQCylinderGroupSideB;
            }
            set
            {
                mIDCLIQCylinderGroupSideB = value;
            }
        }

        public int CylQuantity
        {
            get
            {
                return mCylQuantity;
            }
            set
            {
                mCylQuantity = value;
            }
        }

        public string LockType
        {
            get
            {
                return mLockType;
            }
            set
            {
                mLockType = value;
            }
        }

        /// <summary>
        /// Fills this record from a live cylinder. The context argument is not used here.
        /// </summary>
        public void GetData(MBContext context, ElvoTor.DataModel.Cylinder cylinder)
        {
            // The source system ID is kept in the file. SaveData ignores it in favour of its
            // idSystem parameter.
            IDSystem = cylinder.IDSystem;
            // The ID is kept as is, so a restore reuses the source cylinder's ID instead of
            // letting the target assign a new one.
            ID = cylinder.ID;

            IDExternal = cylinder.IDExternal;
            IDCylinderGroup = cylinder.IDCylinderGroup;

            // Strings are assigned directly. A null on the source cylinder replaces the
            // constructor's empty-string default with null, and SaveData passes that null on.
            Name = cylinder.Name;
            SecondName = cylinder.SecondName;
            Marking = cylinder.Marking;
            AltMarking = cylinder.AltMarking;

            // Enum values are narrowed to byte. Any value above 255 would wrap in the default
            // unchecked context, and the cast back in SaveData would then give a different enum
            // value.
            Type = (byte)cylinder.Type;

            Color = cylinder.Color;

            LengthA = cylinder.LengthA;
            LengthB = cylinder.LengthB;

            Notes = cylinder.Notes;

            // This uses the same byte narrowing as Type. SaveData casts the value back to
            // CylinderStatus.
            Status = (byte)cylinder.Status;

            CreationMode = (byte)cylinder.CreationMode;

            // SaveData casts this byte to CLIQAPIFCode, so it holds that enum's underlying value.
            CLIQFCode = (byte)cylinder.CLIQFCode;

            CLIQGroupA = cylinder.CLIQGroupA;
            CLIQGroupB = cylinder.CLIQGroupB;
            CLIQUIDA = cylinder.CLIQUIDA;
            CLIQUIDB = cylinder.CLIQUIDB;
            Position = cylinder.Position;

            // SaveData casts both sides back to CLIQAPIProgrammingMode. A value that does not fit
            // in a byte would come back as a different mode.
            ProgrammedModeA = (byte)cylinder.ProgrammedModeA;

            ProgrammedModeB = (byte)cylinder.ProgrammedModeB;

            // The value is assigned without a cast, so the cylinder's value already fits the byte
            // property.
            ASICVersion = cylinder.ASICVersion;

            // FirmwareVersionA and FirmwareVersionB must be non-null on the source cylinder,
            // because their parts are read directly.
            FirmwareVersionAMajor = cylinder.FirmwareVersionA.Major;
            FirmwareVersionAMinor = cylinder.FirmwareVersionA.Minor;
            FirmwareVersionAStamp = cylinder.FirmwareVersionA.Stamp;

            FirmwareVersionBMajor = cylinder.FirmwareVersionB.Major;
            FirmwareVersionBMinor = cylinder.FirmwareVersionB.Minor;
            FirmwareVersionBStamp = cylinder.FirmwareVersionB.Stamp;
            
            AccessesIndex = cylinder.AccessesIndex;

            // SaveData casts this byte back to JobElementStatus, following the same pairing as the
            // other enum-backed bytes.
            JobElementStatus = (byte)cylinder.JobElementStatus;

            StatusChangedNotes = cylinder.StatusChangedNotes;

            // The format string here must match the one passed to ParseExact in SaveData. If the
            // two differ, a backup written with one cannot be read back with the other.
            LastAuditTrailSavingDateTime = cylinder.LastAuditTrailSavingDateTime.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), System.Globalization.CultureInfo.InvariantCulture);
            
            ArticleNumber = cylinder.ArticleNumber;

            GroupSIDWrong = cylinder.GroupSIDWrong;

            // COptions is stored as a raw byte array, so it should hold the same number of bytes
            // as the 8-byte default.
            COptionsA = cylinder.COptionsA.COptions;
            COptionsB = cylinder.COptionsB.COptions;

            // The array GetBytes returns replaces the 32-byte default from the constructor. The
            // stored length is whatever GetBytes produces, not the constructor default.
            ListSizesA = cylinder.ListSizesA.GetBytes();
            ListSizesB = cylinder.ListSizesB.GetBytes();

            // The per-side group IDs are stored without any lookup. SaveData restores them
            // unchanged alongside IDCylinderGroup.
            IDCLIQCylinderGroupSideA = cylinder.IDCLIQCylinderGroupSideA;
            IDCLIQCylinderGroupSideB = cylinder.IDCLIQCylinderGroupSideB;

            CylQuantity = cylinder.CylQuantity;

            // GetData reads every backed-up value here, and SaveData sets each one in its
            // initializer. A field added to this record needs a line in both methods, or it is
            // lost in the backup or in the restore.
            LockType = cylinder.LockType;
        }

        /// <summary>
        /// Recreates the cylinder in the given system. The stored ID, external ID and group IDs are
        /// reused as they are, and only the system ID is replaced by idSystem, which lets a backup
        /// be restored into a chosen system. The context argument is not used.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            // The nested FirmwareVersionA/B initializers set properties on the objects the
            // Cylinder constructor already created, rather than assigning new ones. Those objects
            // must therefore be non-null after construction.
            ElvoTor.DataModel.Cylinder cylinder = new ElvoTor.DataModel.Cylinder()
            {
                IDSystem = idSystem,
                ID = ID,

                IDExternal = IDExternal,
                IDCylinderGroup = IDCylinderGroup,

                Name = Name,
                SecondName = SecondName,
                Marking = Marking,
                AltMarking = AltMarking,

                Type = (ElvoTor.Types.Cylinders.CylinderType)Type,

                Color = Color,

                LengthA = LengthA,
                LengthB = LengthB,

                Notes = Notes,

                Status = (ElvoTor.Types.Cylinders.CylinderStatus)Status,

                CreationMode = (ElvoTor.Types.Cylinders.CylinderCreationMode)CreationMode,

                CLIQFCode = (ElvoTor.CLIQApi.Types.CLIQAPIFCode)CLIQFCode,

                CLIQGroupA = CLIQGroupA,
                CLIQGroupB = CLIQGroupB,
                CLIQUIDA = CLIQUIDA,
                CLIQUIDB = CLIQUIDB,
                Position = Position,

                ProgrammedModeA = (ElvoTor.CLIQApi.Types.CLIQAPIProgrammingMode)ProgrammedModeA,

                ProgrammedModeB = (ElvoTor.CLIQApi.Types.CLIQAPIProgrammingMode)ProgrammedModeB,

                ASICVersion = ASICVersion,

                FirmwareVersionA =
                {
                    Major = FirmwareVersionAMajor,
                    Minor = FirmwareVersionAMinor,
                    Stamp = FirmwareVersionAStamp,
                },

                FirmwareVersionB =
                {
                    Major = FirmwareVersionBMajor,
                    Minor = FirmwareVersionBMinor,
                    Stamp = FirmwareVersionBStamp,
                },

                AccessesIndex = AccessesIndex,

                JobElementStatus = (ElvoTor.Types.Jobs.JobElementStatus)JobElementStatus,

                StatusChangedNotes = StatusChangedNotes,

                LastAuditTrailSavingDateTime = DateTime.ParseExact(LastAuditTrailSavingDateTime, A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), System.Globalization.CultureInfo.InvariantCulture),

                ArticleNumber = ArticleNumber,

                GroupSIDWrong = GroupSIDWrong,

                COptionsA =  new ElvoTor.CLIQApi.Types.CLIQAPICOptions(COptionsA.Select(c => c == 0x1F ? (byte)0 : c).ToArray()),
                COptionsB =  new ElvoTor.CLIQApi.Types.CLIQAPICOptions(COptionsB.Select(c => c == 0x1F ? (byte)0 : c).ToArray()),

                ListSizesA = new ElvoTor.DataModel.SubModel.Cylinders.CylinderListSizes(ListSizesA),
                ListSizesB = new ElvoTor.DataModel.SubModel.Cylinders.CylinderListSizes(ListSizesB),

                IDCLIQCylinderGroupSideA = IDCLIQCylinderGroupSideA,
                IDCLIQCylinderGroupSideB = IDCLIQCylinderGroupSideB,

                CylQuantity = CylQuantity,

                LockType = LockType,
            };

            // The cylinder is created only after every field has been converted. A parse or
            // conversion failure above throws before anything reaches the store.
            CylindersTransceiver.CreateCylinder(cylinder);
        }
    }
}
