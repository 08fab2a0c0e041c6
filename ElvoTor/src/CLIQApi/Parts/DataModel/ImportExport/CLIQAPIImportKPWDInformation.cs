/*
 * Groups three KPWD-related byte values for an import, a data value, a current value and a new
 * value, each held as ProtectedBytes.
 */
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.ImportExport
{
    public class CLIQAPIImportKPWDInformation
    {
		#region Message Varaibles

		private ProtectedBytes mKPWDData;
		private ProtectedBytes mKPWD;
		private ProtectedBytes mKPWDNew;

		#endregion

		#region Constructors

		/// <summary>
		/// All three properties stay null until assigned.
		/// </summary>
		public CLIQAPIImportKPWDInformation()
		{
		}
		#endregion

		#region Getter / Setter
		public ProtectedBytes KPWDData
		{
			get { return mKPWDData; }
			set { mKPWDData = value; }
		}
		public ProtectedBytes KPWD
		{
			get { return mKPWD; }
			set { mKPWD = value; }
		}
		public ProtectedBytes KPWDNew
		{
			get { return mKPWDNew; }
			set { mKPWDNew = value; }
		}
		#endregion
	}
}
