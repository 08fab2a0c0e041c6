/*
 * Holds one group record of a system for the backup: a function code, a group number and two byte
 * values kept as hexadecimal text. GetData reads them from an API group entity. SaveData converts
 * them back and creates the group through the transceiver.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionAESGroup : MBDataPart
	{
		public MBSectionAESGroup()
		{
			this.IDSystem = 0;
			this.FCode = 0;
			this.GR = 0;
			this.SID = "";
			this.KGR = "";
		}

		public int IDSystem { get; set; }

		public byte FCode { get; set; }

		public int GR { get; set; }

		public string SID { get; set; }

		public string KGR { get; set; }

		public void GetData(MBContext context, CLIQAPIGroupInformation group)
		{
			this.IDSystem = group.IDSystem;
			// The cast keeps only the low eight bits of the enum value, so a value of 256 would be
			// stored as 0. SaveData casts the byte back to CLIQAPIFCode.
			this.FCode = (byte)group.FCode;
			this.GR = group.Group;

			// A missing SID or KGR leaves the property at its current value, which is empty after
			// construction.
			if(group.SID != null)
			{
				this.SID = HexadecimalUtils.ByteArrayToHexadecimal(group.SID.GetData());
			}

			if (group.KGR != null)
			{
				this.KGR = HexadecimalUtils.ByteArrayToHexadecimal(group.KGR.GetData());
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			ICLIQAPITransceiver transceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();

			var sid = HexadecimalUtils.HexadecimalToByteArray(this.SID);

			// An empty decoded array becomes null, so no empty ProtectedBytes is built and the
			// transceiver receives null for that value; KGR below is handled the same way.
			if (sid.Length == 0)
			{
				sid = null;
			}

			var kgr = HexadecimalUtils.HexadecimalToByteArray(this.KGR);

			if (kgr.Length == 0)
			{
				kgr = null;
			}

			ProtectedBytes protectedSID = null;

			if (sid != null)
			{
				protectedSID = new ProtectedBytes(sid);
			}

			ProtectedBytes protectedKGR = null;

			if (kgr != null)
			{
				protectedKGR = new ProtectedBytes(kgr);
			}

			// The group is created under idSystem; the stored IDSystem is not used.
			transceiver.CreateGroup(idSystem, (CLIQAPIFCode)this.FCode, this.GR, protectedSID, protectedKGR);
		}
	}
}
