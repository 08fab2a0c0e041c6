/*
 * Supplies Schema-prefixed procedure names for hand-ins: read by system or by ID, create, and
 * delete by system.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    public class HandInsStoredProcedureNames : StoredProcedureNamesBase
    {
        public HandInsStoredProcedureNames(string schema) : base(schema)
        {
        }

        public string GetHandInsBySystem => Schema + "GetHandInsBySystem";
        public string CreateHandIn => Schema + "CreateHandIn";
        public string DeleteHandInsBySystem => Schema + "DeleteHandInsBySystem";
        /// <summary>
        /// Hand-ins get a single-row read by ID but no update or single-row delete name.
        /// </summary>
        public string GetHandInByID => Schema + "GetHandInByID";
	}
}
