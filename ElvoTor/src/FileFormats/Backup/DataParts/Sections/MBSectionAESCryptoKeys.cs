/*
 * Backs up and restores all crypto keys of one system as a list of MBSectionAESCryptoKey entries.
 * GetData asks the transceiver for the system's keys and converts each one. SaveData replays the
 * entries in list order, and each entry creates its key under the given system ID.
 */
using System.Collections.Generic;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	[XmlRoot("AESCryptoKeys")]
	public class MBSectionAESCryptoKeys : MBDataPart
	{
		public MBSectionAESCryptoKeys()
		{
			this.CryptoKeys = new List<MBSectionAESCryptoKey>();
		}

		/// <summary>
		/// XmlSerializer writes each entry as a repeated AESCryptoKey element directly under the
		/// root, with no wrapper element.
		/// </summary>
		[XmlElement("AESCryptoKey")]
		public List<MBSectionAESCryptoKey> CryptoKeys { get; set; }

		public void GetData(MBContext context, int idSystem)
		{
			ICLIQAPITransceiver transceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();

			var cryptoKeys = transceiver.GetCryptoKeysBySystem(idSystem);

			int count = cryptoKeys.Count;

			for (int i = 0; i < count; i++)
			{
				CLIQAPICryptoKeyInformation cryptoKey = cryptoKeys[i];

				MBSectionAESCryptoKey cryptoKeySection = new MBSectionAESCryptoKey();

				cryptoKeySection.GetData(context, cryptoKey);

				// Entries are appended to the existing list, which is not cleared first.
				this.CryptoKeys.Add(cryptoKeySection);
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			int count = this.CryptoKeys.Count;

			// If one entry throws, keys already created by earlier entries remain and later
			// entries are not created.
			for (int i = 0; i < count; i++)
			{
				this.CryptoKeys[i].SaveData(context, idSystem);
			}
		}
	}
}
