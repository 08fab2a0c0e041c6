/*
 * Converts one key audit trail entry between the data model item and a backup section. GetData
 * copies the IDs, command and result, and formats the timestamp as invariant-culture text.
 * SaveData builds a new item from these fields, parses the timestamp back and hands the item to
 * AuditTrailKeysTransceiver.CreateAuditTrailItem.
 */
using System.Globalization;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionAuditTrailKey : MBDataPart
	{
		public MBSectionAuditTrailKey()
		{
			IDSystem = 0;
			ID = 0;
			IDCylinder = 0;
			IDCKey = 0;
			IDElectronicKey = 0;

			// DateTime here is a string property named like the type, which is why SaveData must
			// write System.DateTime to reach the type.
			this.DateTime = "";

			Command = 0;
			CommandResult = 0;

			IDRemotePD = 0;
		}

		public int IDSystem { get; set; }

		public int ID { get; set; }

		public int IDCylinder { get; set; }

		public int IDCKey { get; set; }

		public int IDElectronicKey { get; set; }

		public string DateTime { get; set; }

		public byte Command { get; set; }
		
		public byte CommandResult { get; set; }

		public int IDRemotePD { get; set; }

		public void GetData(MBContext context, ElvoTor.DataModel.Lists.AuditTrailList.KeyAuditTrailItem auditTrailItem)
		{
			this.IDSystem = auditTrailItem.IDSystem;
			this.ID = auditTrailItem.ID;
			this.IDCylinder = auditTrailItem.IDCylinder;
			this.IDElectronicKey = auditTrailItem.IDElectronicKey;
			this.IDCKey = auditTrailItem.IDCKey;
			// The format comes from the same call with the same argument that SaveData uses, and
			// both sides use the invariant culture. So the text written here parses back there
			// whatever the machine's culture settings are.
			this.DateTime = auditTrailItem.DateTime.ToString(_fbb120bf87b8d4d4c808acb0885a10034._7309730194e3048419d2b31a1f2052378(26201), CultureInfo.InvariantCulture);
			this.Command = auditTrailItem.Command;
			this.CommandResult = auditTrailItem.CommandResult;
			this.IDRemotePD = auditTrailItem.IDRemotePD;
		}

		public void SaveData(MBContext context, int idSystem)
		{
			var auditTrailItem = new ElvoTor.DataModel.Lists.AuditTrailList.KeyAuditTrailItem();

			// Unlike the other fields, the system ID comes from the parameter, not from the stored
			// IDSystem.
			auditTrailItem.IDSystem = idSystem;
			auditTrailItem.ID = this.ID;
			auditTrailItem.IDCylinder = this.IDCylinder;
			auditTrailItem.IDElectronicKey = this.IDElectronicKey;
			auditTrailItem.IDCKey = this.IDCKey;
			// ParseExact throws FormatException when the text does not match the format exactly,
			// for example an empty DateTime left by the constructor. In that case no entry is
			// created.
			auditTrailItem.DateTime = System.DateTime.ParseExact(this.DateTime, _fbb120bf87b8d4d4c808acb0885a10034._7309730194e3048419d2b31a1f2052378(26201), System.Globalization.CultureInfo.InvariantCulture);
			auditTrailItem.Command = this.Command;
			auditTrailItem.CommandResult = this.CommandResult;
			auditTrailItem.IDRemotePD = this.IDRemotePD;

			var result = AuditTrailKeysTransceiver.CreateAuditTrailItem(auditTrailItem);
		}
	}
}
