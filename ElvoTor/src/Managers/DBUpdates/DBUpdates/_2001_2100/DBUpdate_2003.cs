using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// DB update that creates the controllers schema
    /// </summary>
    [DBUpdateInformation(2003, "Create controllers schema")]
    public class DBUpdate_2003 : DBUpdateBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DBUpdate_2003()
        {
           
        }

        /// <summary>
        /// Execute the DB Update
        /// </summary>
        /// <param name="connection">Databse connection</param>
        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // CREATE SCHEMA must be the only statement in its batch. It fails if the schema
            // already exists, and the later procedures are created inside this schema.
            string query = "CREATE SCHEMA [controllers] AUTHORIZATION [dbo];";

            _ = connection.CreateQuery(query).Execute();
        }
    }
}
