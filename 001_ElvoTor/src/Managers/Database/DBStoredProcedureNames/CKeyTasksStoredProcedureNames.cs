using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	/// <summary>
	/// Procedure names for CKey tasks. Tasks can be read and deleted either per job or per system.
	/// </summary>
	public class CKeyTasksStoredProcedureNames : StoredProcedureNamesBase
	{
        public CKeyTasksStoredProcedureNames(string schema) : base(schema)
        {
        }

        public string GetCKeyTasksBySystem => Schema + "Get_CKeyTasks_BySystem";
        public string CreateCKeyTask => Schema + "Create_CKeyTask";
        public string DeleteCKeyTasksByJob => Schema + "Delete_CKeyTasks_ByJob";
        public string DeleteCKeyTasksBySystem => Schema + "Delete_CKeyTasks_BySystem";
        public string GetCKeyTasksByJob => Schema + "Get_CKeyTasks_ByJob";
    }
}
