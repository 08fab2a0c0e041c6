/*
 * Holds one record of the CKeys section at format version 1.0 and fills it from a stream. Read
 * first runs the base class's Read. It then passes version 1.0 to CanReadMoreFields, and if that
 * returns false it stops, so every property keeps its default. Otherwise it pulls forty-five
 * values, in one fixed order, straight into the matching properties, so where the stream stands
 * after Read depends on that order. SGUFISectionCKeys_1_1 derives from this class and carries on
 * reading where this Read stops.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    /// <summary>
    /// The attribute ties this class to the CKeys section type with version numbers 1 and 0, while
    /// the derived SGUFISectionCKeys_1_1 carries 1 and 1.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 0)]
    public class SGUFISectionCKeys_1_0 : SGUFISectionData
    {

        /// <summary>
        /// The backing fields are declared in the same order Read fills them. Each sits behind a
        /// property with a bare getter and setter, so no value is checked or converted on the way
        /// in or out.
        /// </summary>
        private string iUID;
        private int pID;
        private int idSystem;
        private int idCKey;
        private int refGroup;
        private int refUID;
        private int flags;
        /// <summary>
        /// cKeyType, programmedMode and deletedStatus are short because Read fills them with
        /// ReadShort. Changing one's type means changing its read call too, which changes what is
        /// taken from the stream for every later field.
        /// </summary>
        private short cKeyType;
        private int serialNo;
        private System.DateTime programmingDate;
        private bool locked;
        private string addInfo;
        private int pIDProduct;
        private int pIDConfig;
        private int pIDElecProduct;
        private int pIDElecProductHW;
        private bool isLastVersion;
        private int fromVersion;
        private int toVersion;
        private int idOrder;
        private bool pickmarked;
        private short programmedMode;
        private bool isComment;
        private int pIDCatalog;
        private string cKeyAltMark;
        private int idDelivery;
        private string cKeyName;
        private string cKeyMark;
        private bool missingWithTasks;
        /// <summary>
        /// Kept as raw bytes because Read fills it with ReadStringAsBytes, so, unlike the other
        /// string fields, it is never turned into text.
        /// </summary>
        private byte[] cOptions;
        private int idUser;
        private bool receiveTasks;
        private int pINTries;
        private int pUKTries;
        private int idSession;
        private int nextPosSession;
        private int nextPosTL;
        private int nextPageToSend;
        private int lastPageToSend;
        private int pIDFirmware;
        private int pIDFirmwareHW;
        private bool extendedMemory;
        private int compVersion;
        private int boardDateStamp;
        private short deletedStatus;

        /// <summary>
        /// Leaves every field at its default (0, false, null, or DateTime.MinValue for the date)
        /// until Read runs. If Read returns early at its version check, these defaults are what
        /// callers see.
        /// </summary>
        public SGUFISectionCKeys_1_0()
        {

        }

        public string IUID
        {
            get => iUID;
            set => iUID = value;
        }

        public int PID
        {
            get => pID;
            set => pID = value;
        }

        public int IDSystem
        {
            get => idSystem;
            set => idSystem = value;
        }

        public int IDCKey
        {
            get => idCKey;
            set => idCKey = value;
        }

        public int RefGroup
        {
            get => refGroup;
            set => refGroup = value;
        }

        public int RefUID
        {
            get => refUID;
            set => refUID = value;
        }

        public int Flags
        {
            get => flags;
            set => flags = value;
        }

        public short CKeyType
        {
            get => cKeyType;
            set => cKeyType = value;
        }

        public int SerialNo
        {
            get => serialNo;
            set => serialNo = value;
        }

        public System.DateTime ProgrammingDate
        {
            get => programmingDate;
            set => programmingDate = value;
        }

        public bool Locked
        {
            get => locked;
            set => locked = value;
        }

        public string AddInfo
        {
            get => addInfo;
            set => addInfo = value;
        }

        public int PIDProduct
        {
            get => pIDProduct;
            set => pIDProduct = value;
        }

        public int PIDConfig
        {
            get => pIDConfig;
            set => pIDConfig = value;
        }

        public int PIDElecProduct
        {
            get => pIDElecProduct;
            set => pIDElecProduct = value;
        }

        public int PIDElecProductHW
        {
            get => pIDElecProductHW;
            set => pIDElecProductHW = value;
        }

        public bool IsLastVersion
        {
            get => isLastVersion;
            set => isLastVersion = value;
        }

        public int FromVersion
        {
            get => fromVersion;
            set => fromVersion = value;
        }

        public int ToVersion
        {
            get => toVersion;
            set => toVersion = value;
        }

        public int IDOrder
        {
            get => idOrder;
            set => idOrder = value;
        }

        public bool Pickmarked
        {
            get => pickmarked;
            set => pickmarked = value;
        }

        public short ProgrammedMode
        {
            get => programmedMode;
            set => programmedMode = value;
        }

        public bool IsComment
        {
            get => isComment;
            set => isComment = value;
        }

        public int PIDCatalog
        {
            get => pIDCatalog;
            set => pIDCatalog = value;
        }

        public string CKeyAltMark
        {
            get => cKeyAltMark;
            set => cKeyAltMark = value;
        }

        public int IDDelivery
        {
            get => idDelivery;
            set => idDelivery = value;
        }

        public string CKeyName
        {
            get => cKeyName;
            set => cKeyName = value;
        }

        public string CKeyMark
        {
            get => cKeyMark;
            set => cKeyMark = value;
        }

        public bool MissingWithTasks
        {
            get => missingWithTasks;
            set => missingWithTasks = value;
        }

        /// <summary>
        /// Hands out the array held in the field itself, not a copy, so a caller that edits the
        /// bytes changes this record.
        /// </summary>
        public byte[] COptions
        {
            get => cOptions;
            set => cOptions = value;
        }

        public int IDUser
        {
            get => idUser;
            set => idUser = value;
        }

        public bool ReceiveTasks
        {
            get => receiveTasks;
            set => receiveTasks = value;
        }

        public int PINTries
        {
            get => pINTries;
            set => pINTries = value;
        }

        public int PUKTries
        {
            get => pUKTries;
            set => pUKTries = value;
        }

        public int IDSession
        {
            get => idSession;
            set => idSession = value;
        }

        public int NextPosSession
        {
            get => nextPosSession;
            set => nextPosSession = value;
        }

        public int NextPosTL
        {
            get => nextPosTL;
            set => nextPosTL = value;
        }

        public int NextPageToSend
        {
            get => nextPageToSend;
            set => nextPageToSend = value;
        }

        public int LastPageToSend
        {
            get => lastPageToSend;
            set => lastPageToSend = value;
        }

        public int PIDFirmware
        {
            get => pIDFirmware;
            set => pIDFirmware = value;
        }

        public int PIDFirmwareHW
        {
            get => pIDFirmwareHW;
            set => pIDFirmwareHW = value;
        }

        public bool ExtendedMemory
        {
            get => extendedMemory;
            set => extendedMemory = value;
        }

        public int CompVersion
        {
            get => compVersion;
            set => compVersion = value;
        }

        public int BoardDateStamp
        {
            get => boardDateStamp;
            set => boardDateStamp = value;
        }

        public short DeletedStatus
        {
            get => deletedStatus;
            set => deletedStatus = value;
        }
        

        /// <summary>
        /// Reads in two stages: the base part through base.Read, then this version's fields only if
        /// CanReadMoreFields accepts 1.0. Each call takes the next value from the reader, so the
        /// list of calls is the record's layout and must not be reordered, shortened or split by
        /// new calls in the middle.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // This call must come first, so whatever the base consumes lies before these fields in
            // the stream.
            base.Read(reader, version);
            // 1.0 is the version at which these fields begin. When the check fails, nothing more
            // is read and the properties keep their constructor defaults.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            // Strings come through ReadString and ints through ReadInteger, so a property's type
            // and its read call must be changed together.
            IUID = reader.ReadString();
            PID = reader.ReadInteger();
            IDSystem = reader.ReadInteger();
            IDCKey = reader.ReadInteger();
            RefGroup = reader.ReadInteger();
            RefUID = reader.ReadInteger();
            Flags = reader.ReadInteger();
            CKeyType = reader.ReadShort();
            SerialNo = reader.ReadInteger();
            // This is the only value read with ReadDateTime. BoardDateStamp below is read as a
            // plain integer, not as a date.
            ProgrammingDate = reader.ReadDateTime();
            Locked = reader.ReadBoolean();
            AddInfo = reader.ReadString();
            PIDProduct = reader.ReadInteger();
            PIDConfig = reader.ReadInteger();
            PIDElecProduct = reader.ReadInteger();
            PIDElecProductHW = reader.ReadInteger();
            IsLastVersion = reader.ReadBoolean();
            FromVersion = reader.ReadInteger();
            ToVersion = reader.ReadInteger();
            IDOrder = reader.ReadInteger();
            Pickmarked = reader.ReadBoolean();
            ProgrammedMode = reader.ReadShort();
            IsComment = reader.ReadBoolean();
            PIDCatalog = reader.ReadInteger();
            CKeyAltMark = reader.ReadString();
            IDDelivery = reader.ReadInteger();
            CKeyName = reader.ReadString();
            CKeyMark = reader.ReadString();
            MissingWithTasks = reader.ReadBoolean();
            COptions = reader.ReadStringAsBytes();
            IDUser = reader.ReadInteger();
            ReceiveTasks = reader.ReadBoolean();
            PINTries = reader.ReadInteger();
            PUKTries = reader.ReadInteger();
            IDSession = reader.ReadInteger();
            NextPosSession = reader.ReadInteger();
            NextPosTL = reader.ReadInteger();
            NextPageToSend = reader.ReadInteger();
            LastPageToSend = reader.ReadInteger();
            PIDFirmware = reader.ReadInteger();
            PIDFirmwareHW = reader.ReadInteger();
            ExtendedMemory = reader.ReadBoolean();
            CompVersion = reader.ReadInteger();
            BoardDateStamp = reader.ReadInteger();
            // DeletedStatus is the last 1.0 value, and SGUFISectionCKeys_1_1.Read reads its extra
            // field straight after it.
            DeletedStatus = reader.ReadShort();
        }
    }
}
