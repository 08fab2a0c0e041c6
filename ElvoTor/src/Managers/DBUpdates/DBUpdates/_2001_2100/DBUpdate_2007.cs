using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// DB update that creates the stored procedure to delete the controllers of a system
    /// </summary>
    [DBUpdateInformation(2007, "Create Stored Procedure [controllers].[DeleteControllersBySystem]")]
    public class DBUpdate_2007 : DBUpdateBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DBUpdate_2007()
        {

        }

        /// <summary>
        /// Execute the DB Update
        /// </summary>
        /// <param name="connection">Databse connection</param>
        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // Every controller of the given system is deleted in one statement from the table
            // update 2001 created. A system with no controllers deletes nothing.
            string query = "CREATE PROCEDURE [controllers].[DeleteControllersBySystem] " +
                           "		@systemId		INT " +
                           "AS " +
                           "BEGIN " +
                           "    SET NOCOUNT ON; " +
                           "       " +
                           "    DELETE  " +
                           "	FROM [dbo].[Controllers] " +
                           "    WHERE  " +
                           "		[SystemId] = @systemId " +
                           "END;";

            // Running this a second time fails because the procedure already exists.
            _ = connection.CreateQuery(query).Execute();
        }
    }
}
