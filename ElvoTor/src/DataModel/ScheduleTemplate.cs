/*
 * Holds a named schedule template whose ScheduleData object matches its ScheduleMode: a
 * KeyStandardSchedule for Standard, a KeyAdvancedSchedule for Advanced, and otherwise null.
 * Changing the mode replaces the data with a new empty object of the matching type, so callers
 * must set ScheduleMode before ScheduleData. CloneEntity, AssignEntity and Compare all pick the
 * schedule type by mode and cast ScheduleData to it. A value of the wrong type therefore makes
 * them throw InvalidCastException.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Schedules;

namespace ElvoTor.DataModel
{
	public class ScheduleTemplate : SystemIndexedEntity<int>
	{
		#region ScheduleMode
		private KeyScheduleMode scheduleMode;
		public KeyScheduleMode ScheduleMode
		{
			get { return scheduleMode; }
			set
			{
				if (scheduleMode != value)
				{
					scheduleMode = value;

					// Writes the field directly, so the fresh schedule object raises no
					// ScheduleData change, only the ScheduleMode change below; any previous data
					// is discarded.
					ByScheduleModeReset(value);

					Changed(nameof(ScheduleMode));
				}
			}
		}
		#endregion

		#region ScheduleData
		private object scheduleData;
		public object ScheduleData
		{
			get { return scheduleData; }
			set
			{
				// Unlike the other setters, this one has no equality check, so every assignment
				// raises Changed.
				scheduleData = value;
				Changed(nameof(ScheduleData));
			}
		}

		private void ByScheduleModeReset(KeyScheduleMode scheduleMode)
		{
			switch (scheduleMode)
			{
				case KeyScheduleMode.Standard:
					scheduleData = new KeyStandardSchedule();
					break;
				case KeyScheduleMode.Advanced:
					scheduleData = new KeyAdvancedSchedule();
					break;
				default:
					scheduleData = null;
					break;
			}
		}

		private void OnScheduleDataChanged()
		{
			Changed("HSchedule");
			Changed("DAHSchedule");
			Changed("InfoText");
		}
		#endregion

		#region Name
		private string name = "";
		public string Name
		{
			get { return name; }
			set
			{
				if (name != value)
				{
					name = value;
					Changed(nameof(Name));
				}
			}
		}

		#endregion

		#region Notes
		private string notes = "";
		public string Notes
		{
			get { return notes; }
			set
			{
				if (notes != value)
				{
					notes = value;
					Changed(nameof(Notes));
				}
			}
		}
		#endregion

		public ScheduleTemplate CloneEntity()
		{
			ScheduleTemplate scheduleTemplate = new ScheduleTemplate();
			scheduleTemplate.IDSystem = IDSystem;
			scheduleTemplate.ID = ID;
			scheduleTemplate.Name = Name;
			scheduleTemplate.Notes = Notes;
			// The mode is set first because its setter creates fresh data; the switch below then
			// replaces that data with a copy from the schedule's own CloneEntity.
			scheduleTemplate.ScheduleMode = ScheduleMode;
			switch (ScheduleMode)
			{
				case KeyScheduleMode.Standard:
					scheduleTemplate.ScheduleData = ((KeyStandardSchedule)ScheduleData).CloneEntity();
					break;
				case KeyScheduleMode.Advanced:
					scheduleTemplate.ScheduleData = ((KeyAdvancedSchedule)ScheduleData).CloneEntity();
					break;
				default:
					scheduleTemplate.ScheduleData = null;
					break;
			}
			return scheduleTemplate;
		}

		public void AssignEntity(ScheduleTemplate scheduleTemplate)
		{
			IDSystem = scheduleTemplate.IDSystem;
			ID = scheduleTemplate.ID;
			Name = scheduleTemplate.Name;
			Notes = scheduleTemplate.Notes;
			// If the mode differs, this creates a new empty schedule that the switch then fills;
			// if it is the same, the existing schedule object is updated in place.
			ScheduleMode = scheduleTemplate.ScheduleMode;
			switch (ScheduleMode)
			{
				case KeyScheduleMode.Standard:
					((KeyStandardSchedule)ScheduleData).AssignEntity((KeyStandardSchedule)scheduleTemplate.ScheduleData);
					break;
				case KeyScheduleMode.Advanced:
					((KeyAdvancedSchedule)ScheduleData).AssignEntity((KeyAdvancedSchedule)scheduleTemplate.ScheduleData);
					break;
				default:
					scheduleTemplate.ScheduleData = null;
					break;
			}
		}

		/// <summary>
		/// Fields are checked in order, and the first difference returns false; both arguments must
		/// be non-null. When the modes match, equality of the schedule data is decided by the
		/// schedule type's own Compare.
		/// </summary>
		public static bool Compare(ScheduleTemplate scheduleTemplate1, ScheduleTemplate scheduleTemplate2)
		{
			if (scheduleTemplate1.IDSystem != scheduleTemplate2.IDSystem) { return false; }
			if (scheduleTemplate1.ID != scheduleTemplate2.ID) { return false; }
			if (scheduleTemplate1.Name != scheduleTemplate2.Name) { return false; }
			if (scheduleTemplate1.Notes != scheduleTemplate2.Notes) { return false; }
			if (scheduleTemplate1.ScheduleMode != scheduleTemplate2.ScheduleMode) { return false; }
			switch (scheduleTemplate1.ScheduleMode)
			{
				case KeyScheduleMode.Standard:
					{
						if (KeyStandardSchedule.Compare((KeyStandardSchedule)scheduleTemplate1.ScheduleData, (KeyStandardSchedule)scheduleTemplate2.ScheduleData) == false) { return false; }
					}
					break;
				case KeyScheduleMode.Advanced:
					{
						if (KeyAdvancedSchedule.Compare((KeyAdvancedSchedule)scheduleTemplate1.ScheduleData, (KeyAdvancedSchedule)scheduleTemplate2.ScheduleData) == false) { return false; }
					}
					break;
				default:
					return false;
			}
			return true;
		}

		protected override CustomValidationResult Validate(string columnName)
		{
			if (columnName == nameof(Name))
			{
				return new ScheduleTemplateValidator().ValidateName(Name);
			}
			if (columnName == nameof(Notes))
			{
				return new ScheduleTemplateValidator().ValidateNotes(Notes);
			}
			return new CustomValidationResult();
		}
	}
}
