/*
 * Holds one cylinder group as a flat set of values for a backup and moves it between the data
 * model and the backup file. GetData copies every value from an existing CylinderGroup into this
 * part. SaveData does the reverse: it builds a new CylinderGroup from the part and passes it to
 * CylinderGroupsTransceiver.CreateCylinderGroup. A part filled by GetData, or read back from a
 * backup, can therefore be restored later with SaveData.
 */
namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	using System;
	using ElvoTor.FileFormats.Backup.DataParts.Base;

	public class MBSectionCylinderGroup : MBDataPart
	{
		// Fields
		private int idSystem;

		private int id;

		private string idExternal;

		private string name;

		private string notes;

		private int cylinderQty;

		private int position;

		private int accessesIndex;

		public MBSectionCylinderGroup()
		{
			this.IDSystem = 0;
			this.ID = 0;
			// The default external ID is the hex text of BitConverter.GetBytes(UInt32.MaxValue).
			// That is four bytes that are all 0xFF, so byte order does not change the text.
			this.IDExternal = HexadecimalUtils.ByteArrayToHexadecimal(BitConverter.GetBytes(UInt32.MaxValue));
			this.Name = "";
			this.Notes = "";
			this.CylinderQty = 0;
			this.Position = 0;
			this.AccessesIndex = 0;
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

		public int ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string IDExternal
		{
			get
			{
				return idExternal;
			}
			set
			{
				idExternal = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public string Notes
		{
			get
			{
				return notes;
			}
			set
			{
				notes = value;
			}
		}

		public int CylinderQty
		{
			get
			{
				return cylinderQty;
			}
			set
			{
				cylinderQty = value;
			}
		}

		public int Position
		{
			get
			{
				return position;
			}
			set
			{
				position = value;
			}
		}

		public int AccessesIndex
		{
			get
			{
				return accessesIndex;
			}
			set
			{
				accessesIndex = value;
			}
		}
		#endregion

		// Methods
		public void GetData(MBContext context, ElvoTor.DataModel.CylinderGroup cylinderGroup)
		{
			this.IDSystem = cylinderGroup.IDSystem;
			this.ID = cylinderGroup.ID;
			this.IDExternal = cylinderGroup.IDExternal;
			this.Name = cylinderGroup.Name;
			this.Notes = cylinderGroup.Notes;
			this.CylinderQty = cylinderGroup.CylinderQty;
			this.Position = cylinderGroup.Position;
			this.AccessesIndex = cylinderGroup.AccessesIndex;
		}

		public void SaveData(MBContext context, int idSystem)
		{
			ElvoTor.DataModel.CylinderGroup cylinderGroup = new ElvoTor.DataModel.CylinderGroup();

			// The stored IDSystem is not used here. The restored group goes under the idSystem
			// argument, so a backup taken from one system can be restored into another while ID
			// and the other values keep their stored values.
			cylinderGroup.IDSystem = idSystem;
			cylinderGroup.ID = this.ID;
			cylinderGroup.IDExternal = this.IDExternal;
			cylinderGroup.Name = this.Name;
			cylinderGroup.Notes = this.Notes;
			cylinderGroup.CylinderQty = this.CylinderQty;
			cylinderGroup.Position = this.Position;
			cylinderGroup.AccessesIndex = this.AccessesIndex;

			CylinderGroupsTransceiver.CreateCylinderGroup(cylinderGroup);
		}
	}
}
