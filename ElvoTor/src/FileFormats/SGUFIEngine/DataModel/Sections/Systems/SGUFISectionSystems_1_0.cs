/*
 * Holds the header data of a Systems section at format version 1.0 and fills it from a stream.
 * Read first lets the base class consume its own data, then asks CanReadMoreFields whether 1.0
 * fields may follow. If so, it reads the values in one fixed order straight into the properties,
 * which only wrap private fields. Nothing is checked or converted beyond what the reader calls
 * return.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Systems
{
	/// <summary>
	/// The attribute ties this class to the Systems section type with the numbers 1 and 0, the same
	/// pair Read passes to CanReadMoreFields as SGUFIVersion(1, 0).
	/// </summary>
	[SGUFISectionDataClass(SGUFISectionType.Systems, 1, 0)]
	public class SGUFISectionSystems_1_0 : SGUFISectionData
	{

		#region Variables

		/// <summary>
		/// Backing fields are set only by the property setters, which Read also uses. If Read
		/// returns early, a new instance keeps the language defaults: false, null, 0 and
		/// DateTime.MinValue.
		/// </summary>
		private bool _allowShowCodes;
		private string _area;
		private string _caseNr;
		private int _createdByPIDUser;
		private short _createdByProgram;
		private string _createdByUser;
		private System.DateTime _creationDate;
		private string _customerName;
		private int _cylPIDCatalog;
		private int _cylPIDProduct;
		private int _keyPIDCatalog;
		private int _keyPIDProduct;
		private int _elecCylPIDCatalog;
		private int _elecCylPIDProduct;
		private int _elecKeyPIDCatalog;
		private int _elecKeyPIDProduct;
		private System.DateTime _deliveryDate;
		private System.DateTime _downloadingDate;
		private short _elecKeysDefaultScheduleType;
		private System.DateTime _exportDate;
		private int _flags;
		private string _free1;
		private string _free2;
		private int _fromVersion;
		private int _idSystem;
		private System.DateTime _importDate;
		private bool _isLastVersion;
		private bool _itIsDownloaded;
		private bool _itIsNewSystem;
		private bool _lockCalculated;
		private string _lockchartNotes;
		private bool _lockExported;
		private bool _lockProgrammed;
		private int _modifiedByPIDUser;
		private short _modifiedByProgram;
		private string _modifiedByUser;
		private System.DateTime _modifyDate;
		private string _project;
		private short _state;
		private string _suid;
		private string _systemStreet;
		private string _systemCity;
		private string _systemZipCode;
		private string _systemProvince;
		private string _systemCountry;
		/// <summary>
		/// The SystemImage getter returns this array reference itself, so a caller that changes its
		/// bytes changes the data held here.
		/// </summary>
		private byte[] _systemImage;
		private short _systemLevel;
		private string _systemNotes;
		private string _systemNr;
		private short _systemType;
		private int _toVersion;
		/// <summary>
		/// The field is an int, but Read fills it with ReadShort. Values from a stream therefore
		/// fall in the short range, while the setter accepts any int.
		/// </summary>
		private int _usedBy;
		private string _systemAddress1;
		private string _systemAddress2;
		private int _expQty;

		#endregion


		#region Properties

		/// <summary>
		/// Each property passes its value through unchanged, with no validation. For example, a
		/// ToVersion lower than FromVersion, or a null string, is stored as given.
		/// </summary>
		public bool AllowShowCodes { get => _allowShowCodes; set => _allowShowCodes = value; }
		public string Area { get => _area; set => _area = value; }
		public string CaseNr { get => _caseNr; set => _caseNr = value; }
		public int CreatedByPIDUser { get => _createdByPIDUser; set => _createdByPIDUser = value; }
		public short CreatedByProgram { get => _createdByProgram; set => _createdByProgram = value; }
		public string CreatedByUser { get => _createdByUser; set => _createdByUser = value; }
		public System.DateTime CreationDate { get => _creationDate; set => _creationDate = value; }
		public string CustomerName { get => _customerName; set => _customerName = value; }
		public int CylPIDCatalog { get => _cylPIDCatalog; set => _cylPIDCatalog = value; }
		public int CylPIDProduct { get => _cylPIDProduct; set => _cylPIDProduct = value; }
		public int KeyPIDCatalog { get => _keyPIDCatalog; set => _keyPIDCatalog = value; }
		public int KeyPIDProduct { get => _keyPIDProduct; set => _keyPIDProduct = value; }
		public int ElecCylPIDCatalog { get => _elecCylPIDCatalog; set => _elecCylPIDCatalog = value; }
		public int ElecCylPIDProduct { get => _elecCylPIDProduct; set => _elecCylPIDProduct = value; }
		public int ElecKeyPIDCatalog { get => _elecKeyPIDCatalog; set => _elecKeyPIDCatalog = value; }
		public int ElecKeyPIDProduct { get => _elecKeyPIDProduct; set => _elecKeyPIDProduct = value; }
		public System.DateTime DeliveryDate { get => _deliveryDate; set => _deliveryDate = value; }
		public System.DateTime DownloadingDate { get => _downloadingDate; set => _downloadingDate = value; }
		public short ElecKeysDefaultScheduleType { get => _elecKeysDefaultScheduleType; set => _elecKeysDefaultScheduleType = value; }
		public System.DateTime ExportDate { get => _exportDate; set => _exportDate = value; }
		public int Flags { get => _flags; set => _flags = value; }
		public string Free1 { get => _free1; set => _free1 = value; }
		public string Free2 { get => _free2; set => _free2 = value; }
		public int FromVersion { get => _fromVersion; set => _fromVersion = value; }
		public int IDSystem { get => _idSystem; set => _idSystem = value; }
		public System.DateTime ImportDate { get => _importDate; set => _importDate = value; }
		public bool IsLastVersion { get => _isLastVersion; set => _isLastVersion = value; }
		public bool ItIsDownloaded { get => _itIsDownloaded; set => _itIsDownloaded = value; }
		public bool ItIsNewSystem { get => _itIsNewSystem; set => _itIsNewSystem = value; }
		public bool LockCalculated { get => _lockCalculated; set => _lockCalculated = value; }
		public string LockchartNotes { get => _lockchartNotes; set => _lockchartNotes = value; }
		public bool LockExported { get => _lockExported; set => _lockExported = value; }
		public bool LockProgrammed { get => _lockProgrammed; set => _lockProgrammed = value; }
		public int ModifiedByPIDUser { get => _modifiedByPIDUser; set => _modifiedByPIDUser = value; }
		public short ModifiedByProgram { get => _modifiedByProgram; set => _modifiedByProgram = value; }
		public string ModifiedByUser { get => _modifiedByUser; set => _modifiedByUser = value; }
		public System.DateTime ModifyDate { get => _modifyDate; set => _modifyDate = value; }
		public string Project { get => _project; set => _project = value; }
		public short State { get => _state; set => _state = value; }
		public string SUID { get => _suid; set => _suid = value; }
		public string SystemStreet { get => _systemStreet; set => _systemStreet = value; }
		public string SystemCity { get => _systemCity; set => _systemCity = value; }
		public string SystemZipCode { get => _systemZipCode; set => _systemZipCode = value; }
		public string SystemProvince { get => _systemProvince; set => _systemProvince = value; }
		public string SystemCountry { get => _systemCountry; set => _systemCountry = value; }
		public byte[] SystemImage { get => _systemImage; set => _systemImage = value; }
		public short SystemLevel { get => _systemLevel; set => _systemLevel = value; }
		public string SystemNotes { get => _systemNotes; set => _systemNotes = value; }
		public string SystemNr { get => _systemNr; set => _systemNr = value; }
		public short SystemType { get => _systemType; set => _systemType = value; }
		public int ToVersion { get => _toVersion; set => _toVersion = value; }
		public int UsedBy { get => _usedBy; set => _usedBy = value; }
		public string SystemAddress1 { get => _systemAddress1; set => _systemAddress1 = value; }
		public string SystemAddress2 { get => _systemAddress2; set => _systemAddress2 = value; }
		public int ExpQty { get => _expQty; set => _expQty = value; }

		#endregion


		#region Constructors

		/// <summary>
		/// The constructor only chains to the base, so every field starts at its default until Read
		/// or a setter assigns it.
		/// </summary>
		public SGUFISectionSystems_1_0() : base() { }

		#endregion


		#region I/O

		/// <summary>
		/// Read pulls values in sequence from the stream, so it must be called with the reader
		/// positioned at the start of this section's data. The version argument is passed only to
		/// the base.
		/// </summary>
		public override void Read(ICustomStreamReader reader, SGUFIVersion version)
		{
			// The base reads first, so its data comes before these fields in the stream. Skipping
			// this call would shift every read below onto the wrong bytes.
			base.Read(reader, version);

			// When this returns false, the method stops before touching any property. A new
			// instance then keeps all defaults, and a reused one keeps its old values.
			if (!CanReadMoreFields(new SGUFIVersion(1, 0))) return;

			// The order of these calls is the layout of the section. Each call consumes the next
			// value, so moving, adding or removing one line shifts every later field. Swapping two
			// string reads such as Area and CaseNr would silently swap their contents. Swapping
			// reads of different types would misread all the data that follows.
			AllowShowCodes = reader.ReadBoolean();
			Area = reader.ReadString();
			CaseNr = reader.ReadString();
			CreatedByPIDUser = reader.ReadInteger();
			CreatedByProgram = reader.ReadShort();
			CreatedByUser = reader.ReadString();
			// Every date goes through ReadDateTime. Fields never read keep DateTime.MinValue,
			// which callers cannot tell apart from a stored value without extra context.
			CreationDate = reader.ReadDateTime();
			CustomerName = reader.ReadString();
			CylPIDCatalog = reader.ReadInteger();
			CylPIDProduct = reader.ReadInteger();
			KeyPIDCatalog = reader.ReadInteger();
			KeyPIDProduct = reader.ReadInteger();
			ElecCylPIDCatalog = reader.ReadInteger();
			ElecCylPIDProduct = reader.ReadInteger();
			ElecKeyPIDCatalog = reader.ReadInteger();
			ElecKeyPIDProduct = reader.ReadInteger();
			DeliveryDate = reader.ReadDateTime();
			DownloadingDate = reader.ReadDateTime();
			// This schedule type is read as a short, like the other short fields such as
			// CreatedByProgram and State. The reader call must match each field's width, or the
			// values after it go out of step.
			ElecKeysDefaultScheduleType = reader.ReadShort();
			ExportDate = reader.ReadDateTime();
			Flags = reader.ReadInteger();
			Free1 = reader.ReadString();
			Free2 = reader.ReadString();
			FromVersion = reader.ReadInteger();
			IDSystem = reader.ReadInteger();
			ImportDate = reader.ReadDateTime();
			IsLastVersion = reader.ReadBoolean();
			ItIsDownloaded = reader.ReadBoolean();
			ItIsNewSystem = reader.ReadBoolean();
			LockCalculated = reader.ReadBoolean();
			LockchartNotes = reader.ReadString();
			LockExported = reader.ReadBoolean();
			LockProgrammed = reader.ReadBoolean();
			ModifiedByPIDUser = reader.ReadInteger();
			ModifiedByProgram = reader.ReadShort();
			ModifiedByUser = reader.ReadString();
			ModifyDate = reader.ReadDateTime();
			Project = reader.ReadString();
			State = reader.ReadShort();
			SUID = reader.ReadString();
			SystemStreet = reader.ReadString();
			SystemCity = reader.ReadString();
			SystemZipCode = reader.ReadString();
			SystemProvince = reader.ReadString();
			SystemCountry = reader.ReadString();
			// ReadImage gives the byte array kept in SystemImage. The image sits between the
			// country string and SystemLevel, so its read must consume exactly the image's bytes
			// for the next short to line up.
			SystemImage = reader.ReadImage();
			SystemLevel = reader.ReadShort();
			SystemNotes = reader.ReadString();
			SystemNr = reader.ReadString();
			SystemType = reader.ReadShort();
			ToVersion = reader.ReadInteger();
			// ReadShort returns a short, which C# widens to int without loss. So, for example, a
			// stored -1 arrives as the int -1.
			UsedBy = reader.ReadShort();
			SystemAddress1 = reader.ReadString();
			SystemAddress2 = reader.ReadString();
			// ExpQty is the last value read. Any field added to this layout has to be read after
			// it, or the values above would shift.
			ExpQty = reader.ReadInteger();
		}

		#endregion



	}

}
