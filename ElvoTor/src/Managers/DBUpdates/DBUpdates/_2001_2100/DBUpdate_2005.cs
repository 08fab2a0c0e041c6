using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// DB update that creates the stored procedure to get the controllers of a system
    /// </summary>
    [DBUpdateInformation(2005, "Create Stored Procedure [controllers].[[GetControllersBySystem]]")]
    public class DBUpdate_2005 : DBUpdateBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DBUpdate_2005()
        {

        }

        /// <summary>
        /// Execute the DB Update
        /// </summary>
        /// <param name="connection">Databse connection</param>
        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // The SELECT reads [dbo].[Controllers], the table update 2001 created. NOLOCK lets the
            // read run without waiting on writers, at the cost of possibly seeing uncommitted
            // rows. Rows come back ordered by Id.
            string query = "CREATE PROCEDURE [controllers].[GetControllersBySystem] " +
                           "		@systemId		INT " +
                           "AS " +
                           "BEGIN " +
                           "    SET NOCOUNT ON; " +
                           "       " +
                           "    SELECT  " +
                           "		[Id], " +
                           "		[SystemId], " +
                           "		[Name], " +
                           "		[Marking], " +
                           "		[IPAddress], " +
                           "		[Port] " +
                           "    FROM  " +
                           "		[dbo].[Controllers](NOLOCK) " +
                           "    WHERE  " +
                           "		[SystemId] = @systemId " +
                           "    ORDER BY  " +
                           "		[Id] " +
                           "END;";

            // This is created after the schema exists; running it a second time fails because the
            // procedure already exists.
            _ = connection.CreateQuery(query).Execute();
        }
    }
}
