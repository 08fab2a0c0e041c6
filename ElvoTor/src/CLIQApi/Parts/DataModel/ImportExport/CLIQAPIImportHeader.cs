/*
 * Holds the header of an import or export: whether it is a full export, the source and target
 * system type and MKS, an AACompany byte, a random modifier and an IV, and a version. Types here
 * are raw bytes and strings, unlike the enum-typed fields of the entity classes, so any mapping
 * between the two is done outside this class.
 */
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.Parts.DataModel.ImportExport
{
    public class CLIQAPIImportHeader
    {
		#region Message Varaibles

		private bool mFlgIsFullExport;
		private byte mFromSystemType;
		private string mFromMKS;
		private byte mToSystemType;
		private string mToMKS;
		private byte mAACompany;
		private ProtectedBytes mRandomModifier;
		private ProtectedBytes mIV;
		private int mVersion;

		#endregion

		#region Constructors

		/// <summary>
		/// Strings start empty rather than null and Version starts at 1, whereas the entity class's
		/// Version defaults to 0; RandomModifier and IV start null, and IsFullExport starts false.
		/// </summary>
		public CLIQAPIImportHeader()
		{
			IsFullExport = false;
			FromSystemType = 0;
			FromMKS = "";
			ToSystemType = 0;
			ToMKS = "";
			AACompany = 0;
			RandomModifier = null;
			IV = null;
			Version = 1;
		}
		#endregion

		#region Getter / Setter
		public bool IsFullExport
		{
			get { return mFlgIsFullExport; }
			set { mFlgIsFullExport = value; }
		}
		public byte FromSystemType
		{
			get { return mFromSystemType; }
			set { mFromSystemType = value; }
		}
		public string FromMKS
		{
			get { return mFromMKS; }
			set { mFromMKS = value; }
		}
		public byte ToSystemType
		{
			get { return mToSystemType; }
			set { mToSystemType = value; }
		}
		public string ToMKS
		{
			get { return mToMKS; }
			set { mToMKS = value; }
		}
		/// <summary>
		/// A raw byte here, whereas CLIQAPISoftwareInformation types its AACompany as the
		/// CLIQAPIAACompany enum.
		/// </summary>
		public byte AACompany
		{
			get { return mAACompany; }
			set { mAACompany = value; }
		}
		public ProtectedBytes RandomModifier
		{
			get { return mRandomModifier; }
			set { mRandomModifier = value; }
		}
		public ProtectedBytes IV
		{
			get { return mIV; }
			set { mIV = value; }
		}
        public int Version
        {
			get { return mVersion; }
			set { mVersion = value; }
		}
        #endregion
    }
}
