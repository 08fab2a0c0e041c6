/*
 * Holds one system's CLIQ secure information as text: GetData fetches it through
 * CLIQSecInfoTransceiver for the given system, and SaveData writes it back through the same
 * transceiver.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{

	/**
	 * data part of a CLIQ secure info;
	 */
	public class MBSectionCLIQSecureInfo : MBDataPart
	{
		private int _idSystem;
		private string _cliqSecureInformation;

		public MBSectionCLIQSecureInfo() {
			_idSystem = 0;
			_cliqSecureInformation = "";
		}

		public int IDSystem {
			get { return _idSystem; }
			set { _idSystem = value; }
		}

		public string CLIQSecureInformation {
			get { return _cliqSecureInformation; }
			set { _cliqSecureInformation = value; }
		}

		public void GetData(MBContext context, int idSystem) {
			string cliqSecInfo = CLIQSecInfoTransceiver.GetCLIQSecInfoBySystem(idSystem);
			// IDSystem records the argument itself, because the transceiver returns only the text.
			IDSystem = idSystem;
			CLIQSecureInformation = cliqSecInfo;
		}

		public void SaveData(MBContext context, int idSystem) {
			CLIQSecInfoTransceiver.CreateCLIQSecInfo(idSystem, CLIQSecureInformation);
		}
	}
}
