using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	/// <summary>
	/// Procedure names for schedule templates. Templates can be deleted one at a time or for a
	/// whole system.
	/// </summary>
	public class ScheduleTemplatesStoredProcedureNames : StoredProcedureNamesBase
	{
		public ScheduleTemplatesStoredProcedureNames(string schema) : base(schema)
		{ }

		public string GetScheduleTemplatesBySystem => Schema + "Get_ScheduleTemplates_BySystem";
		public string CreateScheduleTemplate => Schema + "Create_ScheduleTemplate";
		public string UpdateScheduleTemplate => Schema + "Update_ScheduleTemplate";
		public string DeleteScheduleTemplatesBySystem => Schema + "Delete_ScheduleTemplates_BySystem";
		public string DeleteScheduleTemplate => Schema + "Delete_ScheduleTemplate";
    }
}
