/*
 * Holds one item of a cylinder firmware upgrade session as plain bytes and integers that can be
 * written to a backup and read back. GetData flattens a data-model item, turning its enum fields
 * into bytes and its firmware version into three integers. SaveData reverses this into a new
 * data-model item and creates it. Every field makes the round trip except IDSystem, which on
 * restore comes from the context instead of this part.
 */
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup;

using ElvoTor.Types.Cylinders;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionCylinderFirmwareUpgradeSessionItem : MBDataPart
	{
		private int mvarIDSystem;
		public int IDSystem
		{
			get { return mvarIDSystem; }
			set { mvarIDSystem = value; }
		}

		private int mvarIDSession;
		public int IDSession
		{
			get { return mvarIDSession; }
			set { mvarIDSession = value; }
		}

		private int mvarID;
		public int ID
		{
			get { return mvarID; }
			set { mvarID = value; }
		}

		private int mvarIDCylinder;
		public int IDCylinder
		{
			get { return mvarIDCylinder; }
			set { mvarIDCylinder = value; }
		}

		/// <summary>
		/// Side and ActiveFirmware are kept as bytes holding the enum's numeric value, so an
		/// underlying value outside 0 to 255 would be truncated by the cast in GetData.
		/// </summary>
		private byte mvarSide;
		public byte Side
		{
			get { return mvarSide; }
			set { mvarSide = value; }
		}

		private byte mvarCommand;
		public byte Command
		{
			get { return mvarCommand; }
			set { mvarCommand = value; }
		}

		private byte mvarCommandResult;
		public byte CommandResult
		{
			get { return mvarCommandResult; }
			set { mvarCommandResult = value; }
		}

		private byte mvarActiveFirmware;
		public byte ActiveFirmware
		{
			get
			{
				return this.mvarActiveFirmware;
			}
			set
			{
				this.mvarActiveFirmware = value;
			}
		}

		/// <summary>
		/// The firmware version is stored as three separate integers; a version with Major 2, Minor
		/// 5 and Stamp 1234 becomes FirmwareVersionMajor 2, FirmwareVersionMinor 5 and
		/// FirmwareVersionStamp 1234, and SaveData writes them back into the same three fields.
		/// </summary>
		private int mvarFirmwareVersionMajor;
		public int FirmwareVersionMajor
		{
			get
			{
				return this.mvarFirmwareVersionMajor;
			}
			set
			{
				this.mvarFirmwareVersionMajor = value;
			}
		}

		private int mvarFirmwareVersionMinor;
		public int FirmwareVersionMinor
		{
			get
			{
				return this.mvarFirmwareVersionMinor;
			}
			set
			{
				this.mvarFirmwareVersionMinor = value;
			}
		}

		private int mvarFirmwareVersionStamp;
		public int FirmwareVersionStamp
		{
			get
			{
				return this.mvarFirmwareVersionStamp;
			}
			set
			{
				this.mvarFirmwareVersionStamp = value;
			}
		}

		public MBSectionCylinderFirmwareUpgradeSessionItem() : base()
		{
			// System
			this.mvarIDSystem = 0;
			this.mvarIDSession = 0;
			this.mvarID = 0;

			// Command data
			this.mvarIDCylinder = 0;
			this.mvarSide = 0;
			this.mvarCommand = 0;
			this.mvarCommandResult = 0;

			// Firmware data
			this.mvarActiveFirmware = 0;
			this.mvarFirmwareVersionMajor = 0;
			this.mvarFirmwareVersionMinor = 0;
			this.mvarFirmwareVersionStamp = 0;
		}

		public void GetData(MBContext context, CylinderFirmwareUpgradeSessionItem sessionItem)
		{
			this.IDSystem = sessionItem.IDSystem;
			this.IDSession = sessionItem.IDSession;
			this.ID = sessionItem.ID;
			this.IDCylinder = sessionItem.IDCylinder;
			// The enum is narrowed to its numeric value; a side stored as 1 becomes the byte 1,
			// which SaveData casts back to the same CylinderSide.
			this.Side = (byte)sessionItem.Side;
			this.Command = sessionItem.Command;
			this.CommandResult = sessionItem.CommandResult;
			this.ActiveFirmware = (byte)sessionItem.ActiveFirmware;
			this.FirmwareVersionMajor = sessionItem.FirmwareVersion.Major;
			this.FirmwareVersionMinor = sessionItem.FirmwareVersion.Minor;
			this.FirmwareVersionStamp = sessionItem.FirmwareVersion.Stamp;
		}
		/// <summary>
		/// Restores the item under the system being restored, the context's NewSystemID, which is
		/// also the one its session is saved under. The created database row is not used
		/// afterwards.
		/// </summary>
		public void SaveData(MBContext context)
		{
			CylinderFirmwareUpgradeSessionItem sessionItem = new CylinderFirmwareUpgradeSessionItem();
			sessionItem.IDSystem = context.NewSystemID;
			sessionItem.IDSession = this.IDSession;
			sessionItem.ID = this.ID;
			sessionItem.IDCylinder = this.IDCylinder;
			// Casting a byte to an enum does not check that the value is defined, so whatever
			// number the backup holds is passed on unchanged.
			sessionItem.Side = (CylinderSide)this.Side;
			sessionItem.Command = this.Command;
			sessionItem.CommandResult = this.CommandResult;
			sessionItem.ActiveFirmware = (CylinderFirmwareUpgradeActiveFirmware)this.ActiveFirmware;
			sessionItem.FirmwareVersion.Major = this.FirmwareVersionMajor;
			sessionItem.FirmwareVersion.Minor = this.FirmwareVersionMinor;
			sessionItem.FirmwareVersion.Stamp = this.FirmwareVersionStamp;

			CylinderFirmwareUpgradeSessionItem dbSessionItem = CylinderFirmwareUpgradeSessionItemsTransceiver.CreateCylinderFirmwareUpgradeSessionItem(sessionItem);
		}
	}
}
