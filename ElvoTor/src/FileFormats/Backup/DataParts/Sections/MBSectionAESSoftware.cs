/*
 * Moves one system's software information between the CLIQ API and this backup section. GetData
 * reads it through the service locator's ICLIQAPI and flattens it to a system ID, two byte codes
 * and a hexadecimal key string. SaveData turns those fields back into enum values and bytes and
 * creates the record through ICLIQAPITransceiver.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ElvoTor.Utils.Security;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{

	/**
	 * data part of an AES software;
	 */
	public class MBSectionAESSoftware : MBDataPart
	{
		private int _idSystem;
		private byte _aaCode;
		/// <summary>
		/// Key bytes as hexadecimal text; empty until GetData runs.
		/// </summary>
		private string _kpwd;
		private byte _swfCode;

		public MBSectionAESSoftware() {
			_idSystem = 0;
			_aaCode = 0;
			_kpwd = "";
			_swfCode = 0;
		}

		public int IDSystem {
			get { return _idSystem; }
			set { _idSystem = value; }
		}

		public byte AACode {
			get { return _aaCode; }
			set { _aaCode = value; }
		}

		public string KPWD {
			get { return _kpwd; }
			set { _kpwd = value; }
		}

		public byte SwFCode {
			get { return _swfCode; }
			set { _swfCode = value; }
		}

		public void GetData(MBContext context, int idSystem) {
			CLIQAPISoftwareInformation cliqSoftwareInformation = ServiceLocator.Current.GetService<CLIQApi.Interfaces.ICLIQAPI>().Software.GetSoftwareInformation(idSystem);
			// IDSystem is taken from the returned record, not from the argument.
			IDSystem = cliqSoftwareInformation.IDSystem;
			AACode = (byte)cliqSoftwareInformation.AACompany;
			KPWD = HexadecimalUtils.ByteArrayToHexadecimal(cliqSoftwareInformation.KPWD.GetData());
			SwFCode = (byte)cliqSoftwareInformation.SwFCode;
		}

		/// <summary>
		/// The record is created for the idSystem argument; the stored IDSystem is not used here.
		/// </summary>
		public void SaveData(MBContext context, int idSystem) {
			Transceivers.Interfaces.ICLIQAPITransceiver transceiverLocalApi = ServiceLocator.Current.GetService<Transceivers.Interfaces.ICLIQAPITransceiver>();
			byte[] kpwdBytes = HexadecimalUtils.HexadecimalToByteArray(KPWD);
			transceiverLocalApi.CreateSoftwareInformation(idSystem, (CLIQAPIAACompany)AACode, (CLIQAPIFCode)SwFCode, new ProtectedBytes(kpwdBytes));
		}
	}
}
