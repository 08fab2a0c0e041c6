/*
 * Supplies procedure names for jobs; all except the system read are Schema plus an underscored
 * name.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    public class JobsStoredProcedureNames : StoredProcedureNamesBase
    {
        public JobsStoredProcedureNames(string schema) : base(schema)
        { }

        /// <summary>
        /// Fixed text in its own schema, so this read does not follow the schema given to the
        /// constructor.
        /// </summary>
        public string GetJobsBySystem => "jobs.GetJobsBySystem";
        public string CreateJob => Schema + "Create_Job";
        public string UpdateJob => Schema + "Update_Job";
        public string DeleteJobsBySystem => Schema + "Delete_Jobs_BySystem";
        public string DeleteJob => Schema + "Delete_Job";
		public string DeleteJobsByElement => Schema + "Delete_Jobs_ByElement";
	}
}
