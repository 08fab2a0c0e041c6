/*
 * Backs up and restores the system-wide settings of one system: company code, MKS text, system
 * type and three keys. GetData reads them through the ICLIQAPI Systems interface, turns MKS into
 * UTF-8 bytes and stores every byte value as hexadecimal text. SaveData reverses this, records the
 * company code on the context header, and creates the system information through the transceiver.
 */
using System.Text;
using ElvoTor.FileFormats.Backup.DataParts.Base;

using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;

using ElvoTor.Utils.Security;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionAESSystem : MBDataPart
	{
		public MBSectionAESSystem()
		{
			this.IDSystem = 0;
			this.AACode = 0;
			this.MKS = "";
			this.Type = 0;
			this.Kdm = "";
			this.Kdes = "";
			this.KCommonUpdateKey = "";
		}

		public int IDSystem { get; set; }

		public byte AACode { get; set; }

		public string MKS { get; set; }

		public int Type { get; set; }

		public string Kdm { get; set; }

		public string Kdes { get; set; }

		public string KCommonUpdateKey { get; set; }

		public void GetData(MBContext context, int idSystem)
		{
			CLIQAPISystemInformation systemInformation = ServiceLocator.Current.GetService<ICLIQAPI>().Systems.GetSystemInformation(idSystem);

			this.IDSystem = systemInformation.IDSystem;
			this.AACode = (byte)systemInformation.AACompany;

			// MKS is text, so it is first encoded as UTF-8 bytes; for example "AB" becomes the
			// bytes 0x41 0x42 before the hexadecimal conversion. SaveData decodes with UTF-8 as
			// well.
			var rawMKS = Encoding.UTF8.GetBytes(systemInformation.MKS);

			this.MKS = HexadecimalUtils.ByteArrayToHexadecimal(rawMKS);
			this.Type = (int)systemInformation.SystemType;

			// Kdm and Kdes are read without a null check, while KCommonUpdateKey falls back to an
			// empty string when it is null.
			this.Kdm = HexadecimalUtils.ByteArrayToHexadecimal(systemInformation.Kdm.GetData());
			this.Kdes = HexadecimalUtils.ByteArrayToHexadecimal(systemInformation.Kdes.GetData());
			this.KCommonUpdateKey = systemInformation.KCommonUpdateKey != null ? HexadecimalUtils.ByteArrayToHexadecimal(systemInformation.KCommonUpdateKey.GetData()) : "";
		}

		public void SaveData(MBContext context, int idSystem)
        {
			ICLIQAPITransceiver transceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();

			var rawMKS = HexadecimalUtils.HexadecimalToByteArray(this.MKS);

			// The property itself is replaced by the decoded text, so after this call MKS holds
			// plain text rather than hexadecimal.
			this.MKS = Encoding.UTF8.GetString(rawMKS);

			// Each key is wrapped even when its decoded array is empty; there is no null
			// substitution here.
			var kdm = new ProtectedBytes(HexadecimalUtils.HexadecimalToByteArray(this.Kdm));
			var kdes = new ProtectedBytes(HexadecimalUtils.HexadecimalToByteArray(this.Kdes));
			var kcommonUpdateKey = new ProtectedBytes(HexadecimalUtils.HexadecimalToByteArray(this.KCommonUpdateKey));

			// The header is set before the create call, so it keeps the code even if that call
			// throws.
			context.Header.AACode = (CLIQAPIAACompany)this.AACode;

			// The system is created under idSystem; the stored IDSystem is not passed.
			transceiver.CreateSystemInformation(idSystem, (CLIQAPIAACompany)this.AACode, this.MKS, (CLIQAPISystemType)this.Type, kdm, kdes, kcommonUpdateKey);
		}
    }
}
