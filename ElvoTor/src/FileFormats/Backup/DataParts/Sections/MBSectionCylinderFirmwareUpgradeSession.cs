/*
 * Carries one cylinder firmware upgrade session between the database and a backup part. GetData
 * copies the session's identifiers and date from a data-model session, then fills SessionItems
 * with the items stored for that session. SaveData builds a new data-model session and creates it,
 * and only after that restores the nested items. The item list is created in the constructor, so
 * both GetData and SaveData can use it without a null check.
 */
using System;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup;

using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	public class MBSectionCylinderFirmwareUpgradeSession : MBDataPart
	{
		private int mvarIDSystem;
		public int IDSystem
		{
			get { return mvarIDSystem; }
			set { mvarIDSystem = value; }
		}

		private int mvarID;
		public int ID
		{
			get { return mvarID; }
			set { mvarID = value; }
		}

		private int mvarIDCKey;
		public int IDCKey
		{
			get { return mvarIDCKey; }
			set { mvarIDCKey = value; }
		}

		private DateTime mvarSessionDateTime;
		public DateTime SessionDateTime
		{
			get { return mvarSessionDateTime; }
			set { mvarSessionDateTime = value; }
		}

		private MBSectionCylinderFirmwareUpgradeSessionItems mvarSessionItems;
		public MBSectionCylinderFirmwareUpgradeSessionItems SessionItems
		{
			get
			{
				return this.mvarSessionItems;
			}
			set
			{
				this.mvarSessionItems = value;
			}
		}

		public MBSectionCylinderFirmwareUpgradeSession() : base()
		{
			this.mvarIDSystem = 0;
			this.mvarID = 0;
			this.mvarIDCKey = 0;
			// DateTime.MinValue equals default(DateTime), so a part that is never filled carries
			// the earliest date DateTime can hold.
			this.mvarSessionDateTime = DateTime.MinValue;
			this.mvarSessionItems = new MBSectionCylinderFirmwareUpgradeSessionItems();
		}

		public void GetData(MBContext context, CylinderFirmwareUpgradeSession session)
		{
			this.IDSystem = session.IDSystem;
			this.ID = session.ID;
			this.IDCKey = session.IDCKey;
			this.SessionDateTime = session.SessionDateTime;

			this.SessionItems.GetData(context, session);
		}
		public void SaveData(MBContext context, int idSystem)
		{
			CylinderFirmwareUpgradeSession session = new CylinderFirmwareUpgradeSession();
			// The IDSystem read into this part is not reused here; the session is written under
			// the idSystem the caller passes in, so a backup taken from one system can be restored
			// under another.
			session.IDSystem = idSystem;
			session.ID = this.ID;
			session.IDCKey = this.IDCKey;
			session.SessionDateTime = this.SessionDateTime;

			// The session row is created before its items are restored. The items are saved with
			// their own stored IDSession and under the context's NewSystemID, the system restored.
			CylinderFirmwareUpgradeSessionsTransceiver.CreateCylinderFirmwareUpgradeSession(session);

			this.SessionItems.SaveData(context, session);
		}
	}
}
