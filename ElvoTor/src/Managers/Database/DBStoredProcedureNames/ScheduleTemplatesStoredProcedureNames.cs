/*
 * Supplies Schema-prefixed procedure names for schedule templates: read by system, create, update,
 * and delete one template or all of a system's templates.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	public class ScheduleTemplatesStoredProcedureNames : StoredProcedureNamesBase
	{
		public ScheduleTemplatesStoredProcedureNames(string schema) : base(schema)
		{ }

		/// <summary>
		/// The property name is plural but the text says Template, so the procedure called is
		/// GetScheduleTemplateBySystem.
		/// </summary>
		public string GetScheduleTemplatesBySystem => Schema + "GetScheduleTemplateBySystem";
		public string CreateScheduleTemplate => Schema + "CreateScheduleTemplate";
		public string UpdateScheduleTemplate => Schema + "UpdateScheduleTemplate";
		public string DeleteScheduleTemplatesBySystem => Schema + "DeleteScheduleTemplatesBySystem";
		public string DeleteScheduleTemplate => Schema + "DeleteScheduleTemplate";
    }
}
