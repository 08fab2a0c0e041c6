/*
 * Backs up and restores all groups of one system as a list of MBSectionAESGroup entries. GetData
 * fetches the groups from the transceiver and converts each one. SaveData recreates them in list
 * order under the given system ID.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;

using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	[XmlRoot("AESGroups")]
	public class MBSectionAESGroups : MBDataPart
	{
		public MBSectionAESGroups()
		{
			this.Groups = new List<MBSectionAESGroup>();
		}

		/// <summary>
		/// Each group is written as a repeated AESGroup element directly under the root.
		/// </summary>
		[XmlElement("AESGroup")]
		public List<MBSectionAESGroup> Groups { get; set; }

		public void GetData(MBContext context, int idSystem)
		{
			ICLIQAPITransceiver transceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();

			var groups = transceiver.GetGroupsBySystem(idSystem);

			int count = groups.Count;

			for (int i = 0; i < count; i++)
			{
				CLIQAPIGroupInformation group = groups[i];

				MBSectionAESGroup groupSection = new MBSectionAESGroup();

				groupSection.GetData(context, group);

				// Groups are appended without clearing the list first.
				this.Groups.Add(groupSection);
			}
		}

		public void SaveData(MBContext context, int idSystem)
        {
			int count = this.Groups.Count;

			for (int i = 0; i < count; i++)
			{
				// A throwing entry stops the loop, and groups created before it stay created.
				this.Groups[i].SaveData(context, idSystem);
			}
		}
	}
}
