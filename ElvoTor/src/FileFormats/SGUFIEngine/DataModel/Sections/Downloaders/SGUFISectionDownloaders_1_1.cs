/*
 * Holds one downloader record in the v1.1 layout: the same fifteen values as v1.0, in the same
 * order, except that VersionStamp is read and stored as an int. It derives directly from
 * SGUFISectionData and redeclares every field instead of extending the v1.0 class, so the two
 * types share only what the base class provides. The v1.2 and v1.3 classes extend this one and
 * call its Read before reading their own additions, so the values here always come first among the
 * downloader fields.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Downloaders
{
    /// <summary>
    /// Downloaders section (Level 1) - Downloaders v1.1
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Downloaders, 1, 1)]
    public class SGUFISectionDownloaders_1_1 : SGUFISectionData
    {
        #region Fields

        /// <summary>
        /// All fifteen fields are private to this class, so subclasses reach them only through the
        /// properties.
        /// </summary>
        private int _pID;                                       //                                  int
        private short _downloaderType;                          // 0=PC, 1=ASIC...                  short
        private string _downloaderName;                         //                                  string
        private string _fileName;                               //                                  string
        /// <summary>
        /// Left null unless Read gets past the version check.
        /// </summary>
        private byte[] _downloader;                             //                                  Bytes[]
        private System.DateTime _import;                        //                                  DateTimeStamp
        private System.DateTime _creation;                      //                                  DateTimeStamp
        private bool _deleted;                                  //                                  bool
        private string _addInfo;                                //                                  string
        private int _flags;                                     // 1=CMOS 2=FLASH                   int
        private bool _used;                                     //                                  bool
        private short _creationMode;                            // 0=Programmed 1=Auto detected     short
        private int _versionMajor;                              //                                  int
        private int _versionMinor;                              //                                  int
        /// <summary>
        /// An int in this layout, where v1.0 held a DateTime, so values cannot be assigned directly
        /// between the two versions.
        /// </summary>
        private int _versionStamp;                              //                                  int

        #endregion

        #region Constructors

        public SGUFISectionDownloaders_1_1()
            : base()
        { }
        #endregion
    
        #region Properties 
        
        public int PID
        {
            get { return _pID; }
            set { _pID = value; }
        }

        public short DownloaderType
        {
            get { return _downloaderType; }
            set { _downloaderType = value; }
        }

        public string DownloaderName
        {
            get { return _downloaderName; }
            set { _downloaderName = value; }
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>
        /// Returns the stored array, not a copy, so edits to its elements show up in this record.
        /// </summary>
        public byte[] Downloader
        {
            get { return _downloader; }
            set { _downloader = value; }
        }

        public System.DateTime Import
        {
            get { return _import; }
            set { _import = value; }
        }

        public System.DateTime Creation
        {
            get { return _creation; }
            set { _creation = value; }
        }

        public bool Deleted
        {
            get { return _deleted; }
            set { _deleted = value; }
        }

        public string AddInfo
        {
            get { return _addInfo; }
            set { _addInfo = value; }
        }

        public int Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        public bool Used
        {
            get { return _used; }
            set { _used = value; }
        }

        public short CreationMode
        {
            get { return _creationMode; }
            set { _creationMode = value; }
        }

        public int VersionMajor
        {
            get { return _versionMajor; }
            set { _versionMajor = value; }
        }

        public int VersionMinor
        {
            get { return _versionMinor; }
            set { _versionMinor = value; }
        }

        public int VersionStamp
        {
            get { return _versionStamp; }
            set { _versionStamp = value; }
        }
        #endregion
    
        #region ISGUFISectionData Members
        
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Running the base read first keeps the stream aligned: its values come before the
            // downloader fields.
            base.Read(reader, version);
            
            // If CanReadMoreFields returns false for 1.1, no field is read and all keep their
            // defaults; subclasses then run their own check after this return.
            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))   return;
            // --- Read: SGUFISectionDownloaders v1.1
            PID = reader.ReadInteger();                         // int
            // The order of these calls is the order of values in the stream; moving any line
            // misaligns every value read after it.
            DownloaderType = reader.ReadShort();                // short
            DownloaderName = reader.ReadString();               // string
            FileName = reader.ReadString();                     // string
            // ReadStringAsBytes gives a byte array for the payload rather than a string.
            Downloader = reader.ReadStringAsBytes();            // Bytes[]
            Import = reader.ReadDateTime();                     // DateTimeStamp
            Creation = reader.ReadDateTime();                   // DateTimeStamp
            // Deleted and Used are separate booleans read at fixed places, with AddInfo and Flags
            // between them.
            Deleted = reader.ReadBoolean();                     // bool
            AddInfo = reader.ReadString();                      // string
            Flags = reader.ReadInteger();                       // int
            Used = reader.ReadBoolean();                        // bool
            CreationMode = reader.ReadShort();                  // short
            VersionMajor = reader.ReadInteger();                // int
            VersionMinor = reader.ReadInteger();                // int
            // Read as an int, where v1.0 calls ReadDateTime at this position.
            VersionStamp = reader.ReadInteger();                // int
        }
        #endregion
    }
}
