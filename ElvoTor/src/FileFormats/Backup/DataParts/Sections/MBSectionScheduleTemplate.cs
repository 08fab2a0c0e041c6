/*
 * Backs up one schedule template and keeps its schedule in one of two nested sections, chosen by
 * the mode. GetData copies the plain values and fills only the section that matches the mode.
 * SaveData builds a new ScheduleTemplate, lets that same section write into it, and then stores it
 * through ScheduleTemplatesTransceiver.CreateScheduleTemplate under the given system ID.
 */
namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	using ElvoTor.FileFormats.Backup.DataParts.Base;

	public class MBSectionScheduleTemplate : MBDataPart
	{
		// Fields
		private int idSystem;

		private int id;

		private string name;

		private string notes;

		private byte scheduleMode;

		private MBSectionStandardKeySchedule standardSchedule;

		private MBSectionAdvancedKeySchedule advancedSchedule;

		public MBSectionScheduleTemplate()
		{
			this.IDSystem = 0;
			this.ID = 0;
			this.Name = "";
			this.Notes = "";
			this.ScheduleMode = 0;
			// Both nested sections are created here, so GetData and SaveData can call into either
			// one without a null check. The section that does not match the mode stays at its
			// defaults.
			this.StandardSchedule = new MBSectionStandardKeySchedule();
			this.AdvancedSchedule = new MBSectionAdvancedKeySchedule();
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
		public byte ScheduleMode
		{
			get
			{
				return scheduleMode;
			}
			set
			{
				scheduleMode = value;
			}
		}
		public MBSectionStandardKeySchedule StandardSchedule
		{
			get
			{
				return standardSchedule;
			}
			set
			{
				standardSchedule = value;
			}
		}
		public MBSectionAdvancedKeySchedule AdvancedSchedule
		{
			get
			{
				return advancedSchedule;
			}
			set
			{
				advancedSchedule = value;
			}
		}
		#endregion

		// Methods
		public void GetData(MBContext context, ElvoTor.DataModel.ScheduleTemplate scheduleTemplate)
		{
			this.IDSystem = scheduleTemplate.IDSystem;
			this.ID = scheduleTemplate.ID;
			this.Name = scheduleTemplate.Name;
			this.Notes = scheduleTemplate.Notes;
			this.ScheduleMode = (byte)scheduleTemplate.ScheduleMode;

			// Mode 1 casts ScheduleData to a standard schedule and mode 2 casts it to an advanced
			// one. Any other mode, such as 0, copies no schedule, and both sections keep their
			// defaults.
			if (this.ScheduleMode == 1)
			{
				this.StandardSchedule.GetData(context, (ElvoTor.DataModel.SubModel.Schedules.KeyStandardSchedule)scheduleTemplate.ScheduleData);
			}

			if (this.ScheduleMode == 2)
			{
				this.AdvancedSchedule.GetData(context, (ElvoTor.DataModel.SubModel.Schedules.KeyAdvancedSchedule)scheduleTemplate.ScheduleData);
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			ElvoTor.DataModel.ScheduleTemplate scheduleTemplate = new ElvoTor.DataModel.ScheduleTemplate();

			scheduleTemplate.IDSystem = idSystem;
			scheduleTemplate.ID = this.ID;
			scheduleTemplate.Name = this.Name;
			scheduleTemplate.Notes = this.Notes;
			scheduleTemplate.ScheduleMode = (ElvoTor.Types.Schedules.KeyScheduleMode)this.ScheduleMode;

			// The nested section receives the template before CreateScheduleTemplate runs, so
			// whatever it writes into the template is part of what gets stored.
			if (scheduleTemplate.ScheduleMode == ElvoTor.Types.Schedules.KeyScheduleMode.Standard)
			{
				this.StandardSchedule.SaveData(context, scheduleTemplate);
			}

			if (scheduleTemplate.ScheduleMode == ElvoTor.Types.Schedules.KeyScheduleMode.Advanced)
			{
				this.AdvancedSchedule.SaveData(context, scheduleTemplate);
			}

			ScheduleTemplatesTransceiver.CreateScheduleTemplate(scheduleTemplate);
		}
	}
}
