using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.RemotePDs
{
    /// <summary>
    /// Class implementation for post read actions for the RemotePDs section.
    /// This class registers itself for post read actions and is used by the
    /// <see cref="SGUFIReadController"/>.
    /// </summary>
    [SGUFISectionPostReaderClass(SGUFISectionType.RemotePDs)]
    public class SGUFIRemotePDPostReader : ISGUFISectionPostReader
    {
        /// <summary>
        /// Holds a SGUF remote PD list post read implementation class
        /// </summary>
        public SGUFIRemotePDPostReader()
        {
        }

        /// <summary>
        /// SGUF remote PD list post read implementation function
        /// </summary>
        public void PostRead(SGUFIImportContext importContext, object remotePDData, int index)
        {
            // The cast to dynamic defers overload resolution of Add to run time, so the object is
            // matched against the list's element type there; a record of a type the list cannot
            // hold fails at this point rather than at compile time.
            importContext.Data.RemotePDs.Add((dynamic)remotePDData);
        }
    }

    /// <summary>
    /// Class implementation for version 1.4 on the "RemotePDs" section of the SGUF file.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.RemotePDs, 1, 4)]
    public class SGUFISectionRemotePDs_1_4 : SGUFISectionRemotePDs_1_3
    {
        /// <summary>
        /// Field holding the return authorization for the remote PD
        /// </summary>
        private string _returnAuth;

        /// <summary>
        /// Default constructor, creates a new instance of this class.
        /// </summary>
        public SGUFISectionRemotePDs_1_4()
            : base()
        {
        }

        /// <summary>
        /// The return authorization
        /// </summary>
        public string ReturnAuth
        {
            get { return _returnAuth; }
            set { _returnAuth = value; }
        }

        /// <summary>
        /// Reads this instance with the specified SGUF data reader
        /// </summary>
        /// <param name="reader">The reader to use to read the data instance values from</param>
        /// <param name="version">The version requested</param>
        public override void Read(ElvoTor.Utils.IO.ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base class must read first because each version's fields follow the older
            // version's fields in the stream; reading ReturnAuth before base.Read would take its
            // bytes from the start of the 1.0 record.
            base.Read(reader, version);
            // Stops before the 1.4 field when the record does not reach version 1.4, so a 1.3
            // record leaves ReturnAuth null instead of consuming bytes that belong to the next
            // record.
            if (!CanReadMoreFields(new SGUFIVersion(1, 4)))
                return;
            // The last field of the chain; any field added in a later version must be read after
            // this one, in a subclass that calls this Read first.
            this.ReturnAuth = reader.ReadString();
        }
    }

    /// <summary>
    /// Class implementation for version 1.3 on the "RemotePDs" section of the SGUF file.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.RemotePDs, 1, 3)]
    public class SGUFISectionRemotePDs_1_3 : SGUFISectionRemotePDs_1_2
    {
        /// <summary>
        /// Field holding the alternative fcodes flag
        /// </summary>
        private bool _altFCodes;

        /// <summary>
        /// Default constructor, creates a new instance of this class.
        /// </summary>
        public SGUFISectionRemotePDs_1_3()
            : base()
        {
        }

        /// <summary>
        /// Whether or not alternative F codes have been used the last time
        /// </summary>
        public bool AlternativeFCodesUsedLastTime
        {
            get { return _altFCodes; }
            set { _altFCodes = value; }
        }

        /// <summary>
        /// Reads this instance with the specified SGUF data reader
        /// </summary>
        /// <param name="reader">The reader to use to read the data instance values from</param>
        /// <param name="version">The version requested</param>
        public override void Read(ElvoTor.Utils.IO.ICustomStreamReader reader, SGUFIVersion version)
        {
            // Runs the 1.0 to 1.2 reads first so the stream is positioned just past PDMark before
            // the 1.3 flag is read.
            base.Read(reader, version);
            // A record older than 1.3 ends here, leaving AlternativeFCodesUsedLastTime at its
            // default of false.
            if (!CanReadMoreFields(new SGUFIVersion(1, 3)))
                return;
            // Read as a boolean, so its width in the stream is whatever ReadBoolean consumes;
            // changing the read method shifts every later field.
            this.AlternativeFCodesUsedLastTime = reader.ReadBoolean();
        }
    }

    /// <summary>
    /// Class implementation for version 1.2 on the "RemotePDs" section of the SGUF file.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.RemotePDs, 1, 2)]
    public class SGUFISectionRemotePDs_1_2 : SGUFISectionRemotePDs_1_1
    {
        /// <summary>
        /// Field holding the PD mark
        /// </summary>
        private string _pdmark;

        /// <summary>
        /// Default constructor, creates a new instance of this class.
        /// </summary>
        public SGUFISectionRemotePDs_1_2()
            : base()
        {
        }

        /// <summary>
        /// The PD mark
        /// </summary>
        public string PDMark
        {
            get { return _pdmark; }
            set { _pdmark = value; }
        }

        /// <summary>
        /// Reads this instance with the specified SGUF data reader
        /// </summary>
        /// <param name="reader">The reader to use to read the data instance values from</param>
        /// <param name="version">The version requested</param>
        public override void Read(ElvoTor.Utils.IO.ICustomStreamReader reader, SGUFIVersion version)
        {
            // The 1.0 and 1.1 fields precede the PD mark in the stream, so the base read has to
            // complete before this one.
            base.Read(reader, version);
            // For a 1.0 or 1.1 record the mark is never read and PDMark stays null.
            if (!CanReadMoreFields(new SGUFIVersion(1, 2)))
                return;
            // Sits between MAC and the 1.3 flag; moving this read changes where every later
            // version's fields are taken from.
            this.PDMark = reader.ReadString();
        }
    }

    /// <summary>
    /// Class implementation for version 1.1 on the "RemotePDs" section of the SGUF file.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.RemotePDs, 1, 1)]
    public class SGUFISectionRemotePDs_1_1 : SGUFISectionRemotePDs_1_0
    {
        /// <summary>
        /// Field holding the MAC for the remote PD
        /// </summary>
        private string _mac;

        /// <summary>
        /// Default constructor, creates a new instance of this class.
        /// </summary>
        public SGUFISectionRemotePDs_1_1()
            : base()
        {
        }

        /// <summary>
        /// The MAC used for the remote PD
        /// </summary>
        public string MAC
        {
            get { return _mac; }
            set { _mac = value; }
        }

        /// <summary>
        /// Reads this instance with the specified SGUF data reader
        /// </summary>
        /// <param name="reader">The reader to use to read the data instance values from</param>
        /// <param name="version">The version requested</param>
        public override void Read(ElvoTor.Utils.IO.ICustomStreamReader reader, SGUFIVersion version)
        {
            // All 1.0 fields come before the MAC, so the base read must run first to leave the
            // stream at the right position.
            base.Read(reader, version);
            // A 1.0 record has no MAC; the property then stays null and nothing more is consumed
            // from the stream.
            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
                return;
            // Read right after the 1.0 block and before PDMark; the order here is the order in the
            // file.
            this.MAC = reader.ReadString();
        }
    }

    /// <summary>
    /// Class implementation for version 1.0 on the "RemotePDs" section of the SGUF file.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.RemotePDs, 1, 0)]
    public class SGUFISectionRemotePDs_1_0 : SGUFISectionData
    {
        #region Member fields
        /// <summary>
        /// Field holding the unique identifier of the remote PD
        /// </summary>
        private string _iuid;

        /// <summary>
        /// Field holding the product ID
        /// </summary>
        private int _PID;

        /// <summary>
        /// Field holding the ID of the system this remote PD belongs to
        /// </summary>
        private int _idSystem;

        /// <summary>
        /// Field holding the ID of the remote PD
        /// </summary>
        private int _idPD;

        /// <summary>
        /// Field holding the PID of the element group
        /// </summary>
        private int _refGroup;

        /// <summary>
        /// Field holding the IUID of the file where the group PD is located in
        /// </summary>
        private int _refUID;

        /// <summary>
        /// Field holding flags for this remote PD
        /// </summary>
        private int _flags;

        /// <summary>
        /// Field holding the type for this remote PD
        /// </summary>
        private short _pdType;

        /// <summary>
        /// Field holding the serial number of the remote PD
        /// </summary>
        private string _serialNo;

        /// <summary>
        /// Field holding the date where the remote PD was programmed the last time
        /// </summary>
        private global::System.DateTime _programmingDate;

        /// <summary>
        /// Field holding whether or not the remote PD was locked
        /// </summary>
        private bool _locked;

        /// <summary>
        /// Field holding additional free text information
        /// </summary>
        private string _addInfo;

        /// <summary>
        /// Field holding the remote PD product ID
        /// </summary>
        private int _PIDProduct;

        /// <summary>
        /// Field holding the remote PD configuration ID
        /// </summary>
        private int _PIDConfig;

        /// <summary>
        /// Field holding the PID of the electronic product of the remote PD
        /// </summary>
        private int _PIDElecProduct;

        /// <summary>
        /// Field holding the PID of the electronic product HW of the remote PD
        /// </summary>
        private int _PIDElecProductHW;

        /// <summary>
        /// Field holding the last version flag
        /// </summary>
        private bool _isLastVersion;

        /// <summary>
        /// Field holding the version from which the remote PD has been saved
        /// </summary>
        private int _fromVersion;

        /// <summary>
        /// Field holding the version up to which the remote PD has been saved
        /// </summary>
        private int _toVersion;

        /// <summary>
        /// Field holding an ID for sorting purposes
        /// </summary>
        private int _idOrder;

        /// <summary>
        /// Whether or not the remote PD is pick marked
        /// </summary>
        private bool _pickMarked;

        /// <summary>
        /// The mode the remote PD was programmed the last time
        /// </summary>
        private short _progMode;

        /// <summary>
        /// Whether or not the remote PD is a comment only
        /// </summary>
        private bool _isComment;

        /// <summary>
        /// Field holding a catalog reference
        /// </summary>
        private int _PIDCatalog;

        /// <summary>
        /// ID of the delivery group
        /// </summary>
        private int _idDelivery;

        /// <summary>
        /// Field holding the PD name of the remote PD
        /// </summary>
        private string _pdName;

        /// <summary>
        /// Field holding an optional label of the remote PD
        /// </summary>
        private string _pdLbl;

        /// <summary>
        /// Field holding the product ID of the firmware of the remote PD
        /// </summary>
        private int _PIDFirmware;

        /// <summary>
        /// Field holding the product ID of the firmware HW of the remote PD
        /// </summary>
        private int _PIDFirmwareHW;

        /// <summary>
        /// Field holding the deleted status of the remote PD
        /// </summary>
        private short _deletedStatus;

        /// <summary>
        /// Field holding whether or not the remote PD is future planned
        /// </summary>
        private bool _isUnInstalled;

        /// <summary>
        /// Field holding the firmware downloaded status of the remote PD
        /// </summary>
        private byte _fwDownloaded;

        /// <summary>
        /// Field holding the F Code of the board of the remote PD
        /// </summary>
        private byte _fwBoardFCode;

        /// <summary>
        /// Field holding the AA code of the board of the remote PD
        /// </summary>
        private byte _fwBoardAACode;

        /// <summary>
        /// Field holding the flavor code of the board of the remote PD
        /// </summary>
        private short _fwBoardFlavorCode;

        /// <summary>
        /// Field holding the SW major version of the board of the remote PD
        /// </summary>
        private int _fwBoardMajorVersion;

        /// <summary>
        /// Field holding the SW minor version of the board of the remote PD
        /// </summary>
        private int _fwBoardMinorVersion;

        /// <summary>
        /// Field holding the SW stamp of the board of the remote PD
        /// </summary>
        private int _fwBoardStamp;
        #endregion

        /// <summary>
        /// Default constructor, creates a new instance of this class.
        /// </summary>
        public SGUFISectionRemotePDs_1_0()
            : base()
        {
        }

        /// <summary>
        /// Gets or sets the unique identifier of the remote PD
        /// </summary>
        public string IUID
        {
            get { return _iuid; }
            set { _iuid = value; }
        }

        /// <summary>
        /// Gets or sets the P ID of the remote PD
        /// </summary>
        public int PID
        {
            get { return _PID; }
            set { _PID = value; }
        }

        /// <summary>
        /// Gets or sets the ID System the remote PD is part of
        /// </summary>
        public int IDSystem
        {
            get { return _idSystem; }
            set { _idSystem = value; }
        }

        /// <summary>
        /// Gets or sets the remote PD ID
        /// </summary>
        public int IDPD
        {
            get { return _idPD; }
            set { _idPD = value; }
        }

        /// <summary>
        /// Gets or sets the PID of the element group
        /// </summary>
        public int RefGroup
        {
            get { return _refGroup; }
            set { _refGroup = value; }
        }

        /// <summary>
        /// Gets or sets the IUID of the file where the group PD is located in
        /// </summary>
        public int RefUID
        {
            get { return _refUID; }
            set { _refUID = value; }
        }

        /// <summary>
        /// Gets or sets some flags for this remote PD
        /// </summary>
        public int Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        /// <summary>
        /// Gets or sets the type for this remote PD
        /// </summary>
        public short PDType
        {
            get { return _pdType; }
            set { _pdType = value; }
        }

        /// <summary>
        /// Gets or sets the serial number of the remote PD
        /// </summary>
        public string SerialNo
        {
            get { return _serialNo; }
            set { _serialNo = value; }
        }

        /// <summary>
        /// Gets or sets the date where the remote PD was programmed the last time
        /// </summary>
        public global::System.DateTime ProgrammingDate
        {
            get { return _programmingDate; }
            set { _programmingDate = value; }
        }

        /// <summary>
        /// Gets or sets whether or not the remote PD was locked
        /// </summary>
        public bool Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }

        /// <summary>
        /// Gets or sets the optional add info free text for this remote PD
        /// </summary>
        public string AddInfo
        {
            get { return _addInfo; }
            set { _addInfo = value; }
        }

        /// <summary>
        /// Gets or sets the remote PD product ID
        /// </summary>
        public int PIDProduct
        {
            get { return _PIDProduct; }
            set { _PIDProduct = value; }
        }

        /// <summary>
        /// Gets or sets the remote PD configuration ID
        /// </summary>
        public int PIDConfig
        {
            get { return _PIDConfig; }
            set { _PIDConfig = value; }
        }

        /// <summary>
        /// Gets or sets the remote PDs electronic product
        /// </summary>
        public int PIDElecProduct
        {
            get { return _PIDElecProduct; }
            set { _PIDElecProduct = value; }
        }

        /// <summary>
        /// Gets or sets the remote PDs electronic product HW version
        /// </summary>
        public int PIDElecProductHW
        {
            get { return _PIDElecProductHW; }
            set { _PIDElecProductHW = value; }
        }

        /// <summary>
        /// Gets or sets the last version flag
        /// </summary>
        public bool IsLastVersion
        {
            get { return _isLastVersion; }
            set { _isLastVersion = value; }
        }

        /// <summary>
        /// Gets or sets the version from which the remote PD has been saved
        /// </summary>
        public int FromVersion
        {
            get { return _fromVersion; }
            set { _fromVersion = value; }
        }

        /// <summary>
        /// Gets or sets the version up to which the remote PD has been saved
        /// </summary>
        public int ToVersion
        {
            get { return _toVersion; }
            set { _toVersion = value; }
        }

        /// <summary>
        /// Gets or sets an ID for sorting purposes
        /// </summary>
        public int IDOrder
        {
            get { return _idOrder; }
            set { _idOrder = value; }
        }

        /// <summary>
        /// Gets or sets whether or not the remote PD is pick marked
        /// </summary>
        public bool PickMarked
        {
            get { return _pickMarked; }
            set { _pickMarked = value; }
        }

        /// <summary>
        /// Gets or sets the mode the remote PD was programmed the last time
        /// </summary>
        public short ProgrammedMode
        {
            get { return _progMode; }
            set { _progMode = value; }
        }

        /// <summary>
        /// Gets or sets whether or not the remote PD is a comment only
        /// </summary>
        public bool IsComment
        {
            get { return _isComment; }
            set { _isComment = value; }
        }

        /// <summary>
        /// Gets or sets the remote PDs catalog reference
        /// </summary>
        public int PIDCatalog
        {
            get { return _PIDCatalog; }
            set { _PIDCatalog = value; }
        }

        /// <summary>
        /// Gets or sets the ID of the delivery group
        /// </summary>
        public int IDDelivery
        {
            get { return _idDelivery; }
            set { _idDelivery = value; }
        }

        /// <summary>
        /// Gets or sets the PD name of the remote PD
        /// </summary>
        public string PDName
        {
            get { return _pdName; }
            set { _pdName = value; }
        }

        /// <summary>
        /// Gets or sets the optional label of the remote PD
        /// </summary>
        public string PDLabel
        {
            get { return _pdLbl; }
            set { _pdLbl = value; }
        }

        /// <summary>
        /// Gets or sets the firmware for this remote PD
        /// </summary>
        public int PIDFirmware
        {
            get { return _PIDFirmware; }
            set { _PIDFirmware = value; }
        }

        /// <summary>
        /// Gets or sets the firmware HW for this remote PD
        /// </summary>
        public int PIDFirmwareHW
        {
            get { return _PIDFirmwareHW; }
            set { _PIDFirmwareHW = value; }
        }

        /// <summary>
        /// Gets or sets the deleted status of the remote PD
        /// </summary>
        public short DeletedStatus
        {
            get { return _deletedStatus; }
            set { _deletedStatus = value; }
        }

        /// <summary>
        /// Gets or sets whether or not the remote PD is future planned
        /// </summary>
        public bool FuturePlanned
        {
            get { return _isUnInstalled; }
            set { _isUnInstalled = value; }
        }

        /// <summary>
        /// Gets or sets the firmware downloaded status of the remote PD
        /// </summary>
        public byte FirmwareDownloadedStatus
        {
            get { return _fwDownloaded; }
            set { _fwDownloaded = value; }
        }

        /// <summary>
        /// Gets or sets the F Code of the board of the remote PD
        /// </summary>
        public byte FwBoardFCode
        {
            get { return _fwBoardFCode; }
            set { _fwBoardFCode = value; }
        }

        /// <summary>
        /// Gets or sets the AA code of the board of the remote PD
        /// </summary>
        public byte FwBoardAACode
        {
            get { return _fwBoardAACode; }
            set { _fwBoardAACode = value; }
        }

        /// <summary>
        /// Gets or sets the flavor code of the board of the remote PD
        /// </summary>
        public short FwBoardFlavorCode
        {
            get { return _fwBoardFlavorCode; }
            set { _fwBoardFlavorCode = value; }
        }

        /// <summary>
        /// Gets or sets the SW major version of the board of the remote PD
        /// </summary>
        public int FwBoardMajorVersion
        {
            get { return _fwBoardMajorVersion; }
            set { _fwBoardMajorVersion = value; }
        }

        /// <summary>
        /// Gets or sets the SW minor version of the board of the remote PD
        /// </summary>
        public int FwBoardMinorVersion
        {
            get { return _fwBoardMinorVersion; }
            set { _fwBoardMinorVersion = value; }
        }

        /// <summary>
        /// Gets or sets the SW stamp of the board of the remote PD
        /// </summary>
        public int FwBoardStamp
        {
            get { return _fwBoardStamp; }
            set { _fwBoardStamp = value; }
        }

        /// <summary>
        /// Reads this instance with the specified SGUF data reader
        /// </summary>
        /// <param name="reader">The reader to use to read the data instance values from</param>
        /// <param name="version">The version requested</param>
        public override void Read(ElvoTor.Utils.IO.ICustomStreamReader reader, SGUFIVersion version)
        {
            // The section base read comes first so that any data it consumes is skipped before the
            // record fields start.
            base.Read(reader, version);
            // Even the 1.0 fields are guarded, so a record that cannot supply them leaves every
            // property at its default (null strings, zero numbers, false flags, default DateTime).
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;
            // The order of these reads is the byte layout of a 1.0 record: each call consumes the
            // next value, so reordering, inserting or dropping one misaligns every field after it
            // and every field the newer versions read.
            this.IUID = reader.ReadString();
            this.PID = reader.ReadInteger();
            this.IDSystem = reader.ReadInteger();
            this.IDPD = reader.ReadInteger();
            this.RefGroup = reader.ReadInteger();
            this.RefUID = reader.ReadInteger();
            this.Flags = reader.ReadInteger();
            // PDType, ProgrammedMode, DeletedStatus and FwBoardFlavorCode are shorts and must be
            // read with ReadShort; reading them with ReadInteger would consume the wrong number of
            // bytes.
            this.PDType = reader.ReadShort();
            this.SerialNo = reader.ReadString();
            // The date is taken as whatever ReadDateTime returns; a record never programmed still
            // carries a value here, since the field is always present in a 1.0 record.
            this.ProgrammingDate = reader.ReadDateTime();
            this.Locked = reader.ReadBoolean();
            this.AddInfo = reader.ReadString();
            this.PIDProduct = reader.ReadInteger();
            this.PIDConfig = reader.ReadInteger();
            this.PIDElecProduct = reader.ReadInteger();
            this.PIDElecProductHW = reader.ReadInteger();
            this.IsLastVersion = reader.ReadBoolean();
            this.FromVersion = reader.ReadInteger();
            this.ToVersion = reader.ReadInteger();
            this.IDOrder = reader.ReadInteger();
            this.PickMarked = reader.ReadBoolean();
            this.ProgrammedMode = reader.ReadShort();
            this.IsComment = reader.ReadBoolean();
            this.PIDCatalog = reader.ReadInteger();
            this.IDDelivery = reader.ReadInteger();
            this.PDName = reader.ReadString();
            this.PDLabel = reader.ReadString();
            this.PIDFirmware = reader.ReadInteger();
            this.PIDFirmwareHW = reader.ReadInteger();
            this.DeletedStatus = reader.ReadShort();
            // The value is stored in FuturePlanned even though the backing field is named
            // _isUnInstalled.
            this.FuturePlanned = reader.ReadBoolean();
            // These three are single bytes; keep ReadByte so the following short and integers stay
            // aligned.
            this.FirmwareDownloadedStatus = reader.ReadByte();
            this.FwBoardFCode = reader.ReadByte();
            this.FwBoardAACode = reader.ReadByte();
            this.FwBoardFlavorCode = reader.ReadShort();
            this.FwBoardMajorVersion = reader.ReadInteger();
            this.FwBoardMinorVersion = reader.ReadInteger();
            this.FwBoardStamp = reader.ReadInteger();
        }
    }
}
