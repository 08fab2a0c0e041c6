/*
 * Stores software-level settings for one system: an AACompany value, an FCode and KPWD bytes held
 * as ProtectedBytes, all exposed as plain get/set properties.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
    public class CLIQAPISoftwareInformation
    {
		#region Message Varaibles

		private int mIDSystem;
		private CLIQAPIAACompany mAACompany;
		private ProtectedBytes mKPWD;
		private CLIQAPIFCode mSwFCode;

		#endregion

		#region Constructors

		/// <summary>
		/// Both enum fields start at their None member and KPWD at null, so an instance that was
		/// never filled in can be recognised by these values.
		/// </summary>
		public CLIQAPISoftwareInformation()
		{
			IDSystem = 0;
			AACompany = CLIQAPIAACompany.None;
			SwFCode = CLIQAPIFCode.None;
			KPWD = null;
		}
		#endregion

		#region Getter / Setter
		public int IDSystem
		{
			get { return mIDSystem; }
			set { mIDSystem = value; }
		}
		public CLIQAPIAACompany AACompany
		{
			get { return mAACompany; }
			set { mAACompany = value; }
		}
		public ProtectedBytes KPWD
		{
			get { return mKPWD; }
			set { mKPWD = value; }
		}
		public CLIQAPIFCode SwFCode
		{
			get { return mSwFCode; }
			set { mSwFCode = value; }
		}
        #endregion
    }
}
