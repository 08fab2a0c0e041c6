/*
 * Holds one random modifier record of a system: a file ID plus a key modifier and a MAC stored as
 * hexadecimal text. GetData copies them from an API entity. SaveData decodes both byte values,
 * replaces empty ones with null, and creates the modifier through the transceiver under the system
 * ID it is given.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionAESRandomModifier : MBDataPart
	{
		public MBSectionAESRandomModifier()
		{
			IDSystem = 0;
			IDFile = 0;
			KeyModifier = "";
			MAC = "";
		}

		public int IDSystem { get; set; }

		public byte IDFile { get; set; }

		public string KeyModifier { get; set; }

		public string MAC { get; set; }

		public void GetData(MBContext context, CLIQAPIRandomModifierInformation randomModifier)
		{
			this.IDSystem = randomModifier.IDSystem;
			// The cast keeps only the low eight bits of the source file ID, so for example 300
			// would be stored as 44.
			this.IDFile = (byte)randomModifier.IDFile;

			// When the entity has no key modifier or no MAC, the property keeps its current value,
			// which is empty after construction.
			if (randomModifier.KeyModifier != null)
			{
				this.KeyModifier = HexadecimalUtils.ByteArrayToHexadecimal(randomModifier.KeyModifier.GetData());
			}

			if (randomModifier.MAC != null)
			{
				this.MAC = HexadecimalUtils.ByteArrayToHexadecimal(randomModifier.MAC.GetData());
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			ICLIQAPITransceiver transceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();

			var keyModifier = HexadecimalUtils.HexadecimalToByteArray(this.KeyModifier);

			// Empty decoded arrays become null, so the transceiver gets null instead of an empty
			// ProtectedBytes; the MAC is treated the same way.
			if (keyModifier.Length == 0)
			{
				keyModifier = null;
			}

			// This local shadows the MAC property by name; from here on, the property is reached
			// only through this.MAC.
			var MAC = HexadecimalUtils.HexadecimalToByteArray(this.MAC);

			if (MAC.Length == 0)
            {
				MAC = null;
            }

			Utils.Security.ProtectedBytes protectedKeyModifier = null;

			if (keyModifier != null)
			{
				protectedKeyModifier = new Utils.Security.ProtectedBytes(keyModifier);
			}

			Utils.Security.ProtectedBytes protectedMAC = null;

			if (MAC != null)
            {
				protectedMAC = new Utils.Security.ProtectedBytes(MAC);
            }

			// The stored IDSystem is ignored; the idSystem argument decides which system receives
			// the modifier.
			transceiver.CreateRandomModifier(idSystem, this.IDFile, protectedKeyModifier, protectedMAC);
		}
	}
}
