/*
 * Holds one downloader record in the v1.0 layout and fills it from a stream, reading fifteen
 * values in a fixed order after whatever the base SGUFISectionData read consumes. The properties
 * are plain wrappers over the fields, with no checks. The v1.1 class derives from SGUFISectionData
 * rather than from this one, so nothing read here carries into later versions. The two layouts
 * differ only in how the final VersionStamp value is typed.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Downloaders
{
    /// <summary>
    /// Downloaders section (Level 1) - Downloaders v1.0
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Downloaders, 1, 0)]
    public class SGUFISectionDownloaders_1_0 : SGUFISectionData
    {
        #region Fields

        private int _pID;                                       //                              int
        private short _downloaderType;                          // 0=PC, 1=ASIC...              short
        private string _downloaderName;                         //                              string
        private string _fileName;                               //                              string
        /// <summary>
        /// Holds the payload returned by ReadStringAsBytes; it stays null if Read stops before the
        /// fields are read.
        /// </summary>
        private byte[] _downloader;                             //                              Bytes[]
        private System.DateTime _import;                        //                              DateTimeStamp
        private System.DateTime _creation;                      //                              DateTimeStamp
        private bool _deleted;                                  //                              bool
        private string _addInfo;                                //                              string
        private int _flags;                                     // 1=CMOS 2=FLASH               int
        private bool _used;                                     //                              bool
        private short _creationMode;                            // 0=Programmed 1=Auto detected short
        private int _versionMajor;                              //                              int
        private int _versionMinor;                              //                              int
        /// <summary>
        /// A DateTime here; the v1.1 class keeps the same slot as an int.
        /// </summary>
        private System.DateTime _versionStamp;                  //                              DateTimeStamp

        #endregion

        #region Constructors

        public SGUFISectionDownloaders_1_0()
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
        /// Hands out the stored array itself, so a caller changing its elements changes this
        /// record.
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

        public System.DateTime VersionStamp
        {
            get { return _versionStamp; }
            set { _versionStamp = value; }
        }

        #endregion
    
        #region ISGUFISectionData Members
        
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base read must come first, since whatever it consumes precedes the downloader
            // fields in the stream.
            base.Read(reader, version);
            
            // When CanReadMoreFields returns false for 1.0, nothing below is read and every field
            // keeps its default: null strings and array, zero numbers, false booleans and
            // DateTime.MinValue.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))   return;
            // --- Read: SGUFISectionDownloaders v1.0
            PID = reader.ReadInteger();                         // int
            // Each call takes the next value from the stream, so reordering, adding or removing a
            // line shifts every later field onto the wrong bytes.
            DownloaderType = reader.ReadShort();                // short
            DownloaderName = reader.ReadString();               // string
            FileName = reader.ReadString();                     // string
            // Read with ReadStringAsBytes, not ReadString, so the payload lands in a byte array
            // rather than text.
            Downloader = reader.ReadStringAsBytes();            // Bytes[]
            // Import and Creation are both read as DateTime values, in that order.
            Import = reader.ReadDateTime();                     // DateTimeStamp
            Creation = reader.ReadDateTime();                   // DateTimeStamp
            Deleted = reader.ReadBoolean();                     // bool
            AddInfo = reader.ReadString();                      // string
            // Stored as the raw integer; no check is made against the values listed on the field.
            Flags = reader.ReadInteger();                       // int
            Used = reader.ReadBoolean();                        // bool
            CreationMode = reader.ReadShort();                  // short
            VersionMajor = reader.ReadInteger();                // int
            VersionMinor = reader.ReadInteger();                // int
            // The last value is read as a DateTime; v1.1 reads the same position with ReadInteger.
            VersionStamp = reader.ReadDateTime();               // DateTimeStamp
        }
        #endregion
    }
}
