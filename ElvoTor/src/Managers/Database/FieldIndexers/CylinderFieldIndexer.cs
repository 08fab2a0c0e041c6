/*
 * Turns database rows into Cylinder objects by way of a table of column positions.
 * GenerateFieldIndexes resolves each cylinder field name through StaticConfiguration.FieldAlias,
 * asks the rows object for that column's index, and stores the result in the matching public int
 * field. Read then uses those stored indexes to pull typed values from the current row and set the
 * Cylinder properties. GenerateFieldIndexes must run before Read, because every index starts at
 * -1. Read treats a -1 index on its last few columns as an absent column, and either skips that
 * property or gives it a default.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.ListSizes;
using ElvoTor.Types.Cylinders;
using System;

namespace ElvoTor.Managers.Database.FieldIndexers {
	/// <summary>
	/// Instances hold only column positions, so one indexer can read many rows, provided they all
	/// share the column layout it was built from.
	/// </summary>
	public class CylinderFieldIndexer : IDatabaseFieldIndexer {

		/// <summary>
		/// A static helper shared by every indexer instance, which Read uses to decode the
		/// ListSizesA and ListSizesB byte columns into cylinder list sizes.
		/// </summary>
		private static ListSizesUtils _listSizesUtils = new ListSizesUtils();

		/// <summary>
		/// Each field holds the column index of the same-named database field, starting at -1 until
		/// GenerateFieldIndexes assigns it.
		/// </summary>
		public int IDSystem					= -1;
		public int ID						= -1;
		public int IDExternal				= -1;
		public int Name						= -1;
		public int SecondName				= -1;
		public int Marking					= -1;
		public int AltMarking				= -1;
		public int Status					= -1;
		public int Type						= -1;
		public int Color					= -1;
		public int LengthA					= -1;
		public int LengthB					= -1;
		public int IDCylinderGroup			= -1;
		public int Position					= -1;
		public int AccessesIndex			= -1;
		public int Notes					= -1;
		public int CreationMode				= -1;
		public int ASICVersion				= -1;
		public int CLIQFCode				= -1;
		public int CLIQGroupA				= -1;
		public int CLIQGroupB				= -1;
		public int CLIQUIDA					= -1;
		public int CLIQUIDB					= -1;
		public int ProgrammedModeA			= -1;
		public int ProgrammedModeB			= -1;
		public int FirmwareVersionAMajor	= -1;
		public int FirmwareVersionAMinor	= -1;
		public int FirmwareVersionAStamp	= -1;
		public int FirmwareVersionBMajor	= -1;
		public int FirmwareVersionBMinor	= -1;
		public int FirmwareVersionBStamp	= -1;
		public int JobElementStatus			= -1;
		public int StatusChangedNotes		= -1;
		public int ListSizesA				= -1;
		public int ListSizesB				= -1;
		public int LastAuditTrailSavingDateTime	= -1;
		public int ArticleNumber				= -1;
		/// <summary>
		/// From here on, Read first compares each index with -1 and skips or defaults that column,
		/// so these fields may stay at -1 after generation without breaking Read.
		/// </summary>
		public int GroupSIDWrong				= -1;
		public int COptionsA					= -1;
		public int COptionsB					= -1;
		public int IDCLIQCylinderGroupSideA		= -1;
		public int IDCLIQCylinderGroupSideB		= -1;
		public int CylQuantity			= -1;
		public int LockType				= -1;


		/// <summary>
		/// Only IDSystem is checked, so a true result does not prove that any other index is valid,
		/// only that IDSystem was resolved to something other than -1.
		/// </summary>
		public bool IsInitialized															{ get { return IDSystem != -1; } }
		/// <summary>
		/// Column names are not hard-coded: each one comes from a configuration alias key, so the
		/// real column names are set in configuration. The indexes describe this particular rows
		/// object, so reusing them with rows whose columns are ordered differently would read the
		/// wrong columns.
		/// </summary>
		public void GenerateFieldIndexes(IDatabaseRows rows) {
			IDSystem				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_IDSystem"));
			ID						= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_ID"));
			IDExternal				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_IDExternal"));
			Name					= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_Name"));
			SecondName				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_SecondName"));
			Marking					= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_Marking"));
			AltMarking				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_AltMarking"));
			Status					= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_Status"));
			Type					= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_Type"));
			Color					= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_Color"));
			LengthA					= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_LengthA"));
			LengthB					= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_LengthB"));
			IDCylinderGroup			= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_IDCylinderGroup"));
			Position				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_Position"));
			AccessesIndex			= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_AccessesIndex"));
			Notes					= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_Notes"));
			CreationMode			= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_CreationMode"));
			ASICVersion				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_ASICVersion"));
			CLIQFCode				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_CLIQFCode"));
			CLIQGroupA				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_CLIQGroupA"));
			CLIQGroupB				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_CLIQGroupB"));
			CLIQUIDA				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_CLIQUIDA"));
			CLIQUIDB				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_CLIQUIDB"));
			ProgrammedModeA			= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_ProgrammedModeA"));
			ProgrammedModeB			= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_ProgrammedModeB"));
			FirmwareVersionAMajor	= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_FirmwareVersionAMajor"));
			FirmwareVersionAMinor	= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_FirmwareVersionAMinor"));
			FirmwareVersionAStamp	= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_FirmwareVersionAStamp"));
			FirmwareVersionBMajor	= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_FirmwareVersionBMajor"));
			FirmwareVersionBMinor	= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_FirmwareVersionBMinor"));
			FirmwareVersionBStamp	= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_FirmwareVersionBStamp"));
			JobElementStatus		= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_JobElementStatus"));
			StatusChangedNotes		= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_StatusChangedNotes"));
			ListSizesA				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_ListSizesA"));
			ListSizesB				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_ListSizesB"));
			LastAuditTrailSavingDateTime	= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_LastAuditTrailSavingDateTime"));
			ArticleNumber			= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_ArticleNumber"));
			GroupSIDWrong			= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_GroupSIDWrong"));
			COptionsA				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_COptionsA"));
			COptionsB				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_COptionsB"));
			IDCLIQCylinderGroupSideA= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_IDCLIQCylinderGroupSideA"));
			IDCLIQCylinderGroupSideB= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_IDCLIQCylinderGroupSideB"));
			CylQuantity				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_CylQuantity"));
			LockType				= rows.GetFieldIndex(StaticConfiguration.FieldAlias("CM:DBF:CY_LockType"));
		}

		/// <summary>
		/// Reads the row at the rows object's current position. Every property assignment runs
		/// inside the scope of a ValidationsIgnorer, which is disposed when the method returns or
		/// throws.
		/// </summary>
		public Cylinder Read(IDatabaseRows rows) {
			using (new ValidationsIgnorer()) {
				Cylinder result										= new ElvoTor.DataModel.Cylinder();
				result.IDSystem										= rows.GetInteger	(IDSystem);
				result.ID											= rows.GetInteger	(ID);
				result.IDExternal									= rows.GetString	(IDExternal);
				result.Name											= rows.GetString	(Name);
				result.SecondName									= rows.GetString	(SecondName);
				result.Marking										= rows.GetString	(Marking);
				result.AltMarking									= rows.GetString	(AltMarking);
				// Stored bytes are cast straight to enum types, and C# does not check such casts.
				// A byte with no matching enum member becomes an unnamed enum value instead of
				// raising an error, and the same holds for every byte-to-enum cast below.
				result.Status										= (CylinderStatus)	(rows.GetByte(Status));
				result.Type											= (CylinderType)	(rows.GetByte(Type));
				result.Color										= rows.GetString	(Color);
				result.LengthA										= rows.GetString	(LengthA);
				result.LengthB										= rows.GetString	(LengthB);
				result.IDCylinderGroup								= rows.GetInteger	(IDCylinderGroup);
				result.Position										= rows.GetInteger	(Position);
				result.AccessesIndex								= rows.GetInteger	(AccessesIndex);
				result.Notes										= rows.GetString	(Notes);
				result.CreationMode									= (CylinderCreationMode)	(rows.GetByte(CreationMode));
				result.ASICVersion									= rows.GetByte		(ASICVersion);
				result.CLIQFCode									= (CLIQAPIFCode)	(rows.GetByte(CLIQFCode));
				result.CLIQGroupA									= rows.GetInteger	(CLIQGroupA);
				result.CLIQGroupB									= rows.GetInteger	(CLIQGroupB);
				result.CLIQUIDA										= rows.GetInteger	(CLIQUIDA);
				result.CLIQUIDB										= rows.GetInteger	(CLIQUIDB);
				result.ProgrammedModeA								= (CLIQAPIProgrammingMode)	(rows.GetByte(ProgrammedModeA));
				result.ProgrammedModeB								= (CLIQAPIProgrammingMode)	(rows.GetByte(ProgrammedModeB));
				// Each firmware version is assembled from three separate integer columns, passed
				// in the order major, minor, stamp.
				result.FirmwareVersionA								= new FirmwareVersion(
					rows.GetInteger(FirmwareVersionAMajor),
					rows.GetInteger(FirmwareVersionAMinor),
					rows.GetInteger(FirmwareVersionAStamp)
				);
				result.FirmwareVersionB								= new FirmwareVersion(
					rows.GetInteger(FirmwareVersionBMajor),
					rows.GetInteger(FirmwareVersionBMinor),
					rows.GetInteger(FirmwareVersionBStamp)
				);
				result.JobElementStatus								= (JobElementStatus)	(rows.GetByte(JobElementStatus));
				result.StatusChangedNotes							= rows.GetString		(StatusChangedNotes);
				// The A and B list-size columns are read as raw bytes and decoded by the same
				// shared helper.
				result.ListSizesA									= _listSizesUtils.GetCylinderListSizes(rows.GetBytes(ListSizesA));
				result.ListSizesB									= _listSizesUtils.GetCylinderListSizes(rows.GetBytes(ListSizesB));
				result.LastAuditTrailSavingDateTime					= rows.GetDateTime(LastAuditTrailSavingDateTime);
				result.ArticleNumber								= rows.GetString(ArticleNumber);
				// When this column is absent, GroupSIDWrong keeps whatever value the new Cylinder
				// already had.
				if (GroupSIDWrong != -1)														result.GroupSIDWrong = rows.GetBoolean(GroupSIDWrong);
				// COptionsA always ends up non-null. If the column is absent, or present but
				// holding null, it gets an options object built from a fresh eight-byte array, so
				// both cases give the same result.
				if (COptionsA != -1) {
					byte[] cOptionsABytes							= rows.GetBytes(COptionsA);
					if (cOptionsABytes == null)														result.COptionsA = new CLIQAPICOptions(new byte[8]);		//  upgrade to 1.1.0
					else																			result.COptionsA = new CLIQAPICOptions(cOptionsABytes);
				}
				else																				result.COptionsA = new CLIQAPICOptions(new byte[8]);
				// Same rule as COptionsA, for the B side: a missing column or a null value yields
				// options built from a new eight-byte array.
				if (COptionsB != -1) {
					byte[] cOptionsBBytes							= rows.GetBytes(COptionsB);
					if (cOptionsBBytes == null)														result.COptionsB = new CLIQAPICOptions(new byte[8]);		//  upgrade to 1.1.0
					else																			result.COptionsB = new CLIQAPICOptions(cOptionsBBytes);
				}
				else																				result.COptionsB = new CLIQAPICOptions(new byte[8]);
				// Only the SideA index is checked, and it decides whether both SideA and SideB are
				// read.
				if (IDCLIQCylinderGroupSideA != -1) {
					result.IDCLIQCylinderGroupSideA					= rows.GetInteger(IDCLIQCylinderGroupSideA);
					result.IDCLIQCylinderGroupSideB					= rows.GetInteger(IDCLIQCylinderGroupSideB);
				}
				// CylQuantity is assigned only when its column exists; otherwise the Cylinder's
				// own value stays in place.
				if (CylQuantity != -1) {
					result.CylQuantity								= rows.GetInteger(CylQuantity);
				}
				// LockType follows the same optional-column rule and is read as a string.
				if (LockType != -1) {
					result.LockType									= rows.GetString(LockType);
				}
				// The Cylinder is returned from inside the using block, so the ValidationsIgnorer
				// is disposed after the result has been fully built.
				return result;
			}
		}
	}
}
