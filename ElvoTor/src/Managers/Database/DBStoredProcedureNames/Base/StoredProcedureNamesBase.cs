/*
 * Stores the schema with a dot appended once, so "sys" becomes "sys." and subclasses only append
 * routine names.
 */
namespace ElvoTor.Managers.Database.DBStoredProcedureNames.Base
{
    public class StoredProcedureNamesBase
    {
        private string _schema;

        public StoredProcedureNamesBase(string schema)
        {
            Schema = schema + ".";
        }

        protected string Schema
        {
            get { return _schema; }
            private set { _schema = value; }
        }

    }
}
