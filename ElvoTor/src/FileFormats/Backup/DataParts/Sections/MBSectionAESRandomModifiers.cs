/*
 * Backs up and restores all random modifiers of one system as a list of MBSectionAESRandomModifier
 * entries. GetData fetches them through the transceiver and converts each one. SaveData recreates
 * them one by one, in list order, under the given system ID.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;

using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	[XmlRoot("AESRandomModifiers")]
	public class MBSectionAESRandomModifiers : MBDataPart
	{
		public MBSectionAESRandomModifiers()
		{
			this.RandomModifiers = new List<MBSectionAESRandomModifier>();
		}

		/// <summary>
		/// Each entry is serialized as a repeated AESRandomModifier element directly under the
		/// root.
		/// </summary>
		[XmlElement("AESRandomModifier")]
		public List<MBSectionAESRandomModifier> RandomModifiers { get; set; }

		public void GetData(MBContext context, int idSystem)
		{
			ICLIQAPITransceiver transceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();

			var randomModifiers = transceiver.GetRandomModifiersBySystem(idSystem);

			int count = randomModifiers.Count;

			for (int i = 0; i < count; i++)
			{
				CLIQAPIRandomModifierInformation randomModifier = randomModifiers[i];

				MBSectionAESRandomModifier randomModifierSection = new MBSectionAESRandomModifier();

				randomModifierSection.GetData(context, randomModifier);

				// New entries are appended, so calling GetData twice on the same object would hold
				// each modifier twice.
				this.RandomModifiers.Add(randomModifierSection);
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			int count = this.RandomModifiers.Count;

			for (int i = 0; i < count; i++)
			{
				// If an entry throws, earlier modifiers are already created and later ones are
				// skipped.
				this.RandomModifiers[i].SaveData(context, idSystem);
			}
		}
	}
}
