/*
 * Backs up and restores the key audit trail of one system as a list of MBSectionAuditTrailKey
 * entries. GetData reads the system's trail from AuditTrailKeysTransceiver and converts each item.
 * SaveData replays the entries in list order under the given system ID.
 */
using System.Collections.Generic;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	[XmlRoot("AuditTrailKeys")]
	public class MBSectionAuditTrailKeys : MBDataPart
	{
		public MBSectionAuditTrailKeys()
		{
			this.AuditTrailKeys = new List<MBSectionAuditTrailKey>();
		}

		/// <summary>
		/// XmlSerializer matches element names exactly, so this spelling must match what existing
		/// backup files contain.
		/// </summary>
		[XmlElement("AudiTrailKey")]
		public List<MBSectionAuditTrailKey> AuditTrailKeys { get; set; }

		public void GetData(MBContext context, int idSystem)
		{
			// Unlike the AES sections, the list comes from the static AuditTrailKeysTransceiver
			// rather than from the service locator.
			ObservableCollection<ElvoTor.DataModel.Lists.AuditTrailList.KeyAuditTrailItem> auditTrailList = AuditTrailKeysTransceiver.GetAuditTrailBySystem(idSystem);

			int count = auditTrailList.Count;

			for (int i = 0; i < count; i++)
			{
				var auditTrailItem = auditTrailList[i];

				MBSectionAuditTrailKey auditTrailSection = new MBSectionAuditTrailKey();

				auditTrailSection.GetData(context, auditTrailItem);

				// Entries are appended to the existing list without clearing it.
				this.AuditTrailKeys.Add(auditTrailSection);
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			int count = this.AuditTrailKeys.Count;

			for (int i = 0; i < count; i++)
			{
				// A failing entry, such as one with an unparsable timestamp, stops the loop after
				// the earlier items were already created.
				this.AuditTrailKeys[i].SaveData(context, idSystem);
			}
		}
	}
}
