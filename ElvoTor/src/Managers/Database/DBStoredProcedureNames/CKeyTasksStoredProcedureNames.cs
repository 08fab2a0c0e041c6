/*
 * Supplies stored procedure names for CKey task rows, which are read, created and deleted by
 * system or by job, each as Schema plus a fixed name.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	public class CKeyTasksStoredProcedureNames : StoredProcedureNamesBase
	{
        public CKeyTasksStoredProcedureNames(string schema) : base(schema)
        {
        }

        /// <summary>
        /// Expression-bodied, so a new string is built from Schema on every read.
        /// </summary>
        public string GetCKeyTasksBySystem => Schema + "GetCKeyTasksBySystem";
        public string CreateCKeyTask => Schema + "CreateCKeyTask";
        public string DeleteCKeyTasksByJob => Schema + "DeleteCKeyTasksByJob";
        public string DeleteCKeyTasksBySystem => Schema + "DeleteCKeyTasksBySystem";
        public string GetCKeyTasksByJob => Schema + "GetCKeyTasksByJob";
    }
}
