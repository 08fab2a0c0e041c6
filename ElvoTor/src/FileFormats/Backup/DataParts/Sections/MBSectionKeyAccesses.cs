/*
 * Stores the access list of one key for a backup as hexadecimal text and restores it. GetData
 * copies the system, key type, key ID and first index. It then turns each AccessType entry into
 * one byte with AccessesToBytes and encodes those bytes as hex. SaveData decodes the hex, turns
 * each byte back into an AccessType with BytesToAccessTypes, and passes a new Accesses object to
 * AccessesTransceiver.CreateAccesses under the given system ID.
 */
namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	using ElvoTor.FileFormats.Backup.DataParts.Base;

	public class MBSectionKeyAccesses : MBDataPart
	{
		// Fields
		private int idSystem;

		private byte keyType;

		private int idKey;

		private int firstIndex;

		private string accessesData;

		public MBSectionKeyAccesses()
		{
			this.IDSystem = 0;
			this.KeyType = 0;
			this.IDKey = 0;
			this.FirstIndex = 0;
			this.AccessesData = "";
		}

		#region Properties

		public int IDSystem
		{
			get
			{
				return idSystem;
			}
			set
			{
				idSystem = value;
			}
		}

		public byte KeyType
		{
			get
			{
				return keyType;
			}
			set
			{
				keyType = value;
			}
		}

		public int IDKey
		{
			get
			{
				return idKey;
			}
			set
			{
				idKey = value;
			}
		}

		public int FirstIndex
		{
			get
			{
				return firstIndex;
			}
			set
			{
				firstIndex = value;
			}
		}

		public string AccessesData
		{
			get
			{
				return accessesData;
			}
			set
			{
				accessesData = value;
			}
		}

		#endregion

		// Methods
		public void GetData(MBContext context, ElvoTor.DataModel.Accesses accesses)
		{
			this.IDSystem = accesses.IDSystem;
			// The key type enum is kept as a byte and SaveData casts it back, so the round trip
			// holds for enum values from 0 to 255.
			this.KeyType = (byte)accesses.ID.KeyType;
			this.IDKey = accesses.ID.IDKey;
			this.FirstIndex = accesses.FirstIndex;

			byte[] rawAccesses = this.AccessesToBytes(accesses);
			this.AccessesData = HexadecimalUtils.ByteArrayToHexadecimal(rawAccesses);
		}

		public void SaveData(MBContext context, int idSystem)
		{
			ElvoTor.DataModel.Accesses accesses = new ElvoTor.DataModel.Accesses();

			accesses.IDSystem = idSystem;
			accesses.ID.KeyType = (ElvoTor.Types.Accesses.AccessesKeyType)this.KeyType;
			accesses.ID.IDKey = this.IDKey;
			accesses.FirstIndex = this.FirstIndex;
			accesses.AccessesData = this.BytesToAccessTypes(HexadecimalUtils.HexadecimalToByteArray(this.AccessesData));

			AccessesTransceiver.CreateAccesses(accesses);
		}

		private byte[] AccessesToBytes(ElvoTor.DataModel.Accesses accesses)
		{
			// Each entry becomes one byte at the same index, so three entries give a three-byte
			// array and an empty list gives an empty array.
			int length = accesses.AccessesData.Length;
			byte[] result = new byte[length];

			for (int i = 0; i < length; i++)
			{
				result[i] = (byte)accesses.AccessesData[i];
			}

			return result;
		}

		private ElvoTor.Types.Accesses.AccessType[] BytesToAccessTypes(byte[] data)
		{
			int length = data.Length;
			ElvoTor.Types.Accesses.AccessType[] result = new ElvoTor.Types.Accesses.AccessType[length];

			for (int i = 0; i < length; i++)
			{
				// This is the inverse of AccessesToBytes. Each byte becomes the AccessType with
				// that numeric value, in the same order, so the array length equals the decoded
				// byte count.
				result[i] = (ElvoTor.Types.Accesses.AccessType)data[i];
			}

			return result;
		}
	}
}
