/*
 * Copies one crypto key record between the CLIQ API and a backup section. The key bytes are held
 * as hexadecimal text so the record can be serialized. GetData fills the fields from an API
 * entity. SaveData decodes the text and creates the key through the transceiver, under the system
 * ID it is given.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionAESCryptoKey : MBDataPart
	{
		public MBSectionAESCryptoKey()
		{
			this.IDSystem = 0;
			this.IDSystemKey = 0;
			this.IDFile = 0;
			this.CryptoKey = "";
		}

		public int IDSystem { get; set; }

		public int IDSystemKey { get; set; }

		public byte IDFile { get; set; }

		public string CryptoKey { get; set; }

		/// <summary>
		/// IDs are copied as they are. CryptoKey keeps its current value, which is empty after
		/// construction, when the entity carries no key.
		/// </summary>
		public void GetData(MBContext context, CLIQAPICryptoKeyInformation cryptoKey)
		{
			this.IDSystem = cryptoKey.IDSystem;
			this.IDSystemKey = cryptoKey.IDSystemKey;
			this.IDFile = cryptoKey.IDFile;

			if(cryptoKey.CryptoKey != null)
			{
				this.CryptoKey = HexadecimalUtils.ByteArrayToHexadecimal(cryptoKey.CryptoKey.GetData());
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			ICLIQAPITransceiver transceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();

			var cryptoKey = HexadecimalUtils.HexadecimalToByteArray(this.CryptoKey);

			// An empty decoded key is sent as null rather than wrapped in an empty ProtectedBytes.
			if (cryptoKey.Length == 0)
            {
				cryptoKey = null;
            }

			Utils.Security.ProtectedBytes protectedCryptoKey = null;

			if (cryptoKey != null)
            {
				protectedCryptoKey = new Utils.Security.ProtectedBytes(cryptoKey);
			}

			// The stored IDSystem is not passed; the key is created under the idSystem argument
			// instead.
			transceiver.CreateCryptoKey(idSystem, this.IDFile, this.IDSystemKey, protectedCryptoKey);
		}
	}
}
