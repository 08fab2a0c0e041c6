/*
 * Creates the stored procedure UpdateController in the controllers schema, so that schema must
 * exist first. The procedure overwrites the name, marking, IP address and port of one Controllers
 * row, chosen by its Id. SystemId is never changed, so a controller stays with its system.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// DB update that creates the stored procedure to update a controller
    /// </summary>
    [DBUpdateInformation(2006, "Create Stored Procedure [controllers].[UpdateController]")]
    public class DBUpdate_2006 : DBUpdateBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DBUpdate_2006()
        {

        }

        /// <summary>
        /// Execute the DB Update
        /// </summary>
        /// <param name="connection">Databse connection</param>
        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // The parameter widths match the Controllers columns. An Id that matches no row
            // updates nothing and raises no error. Passing NULL for @ipAddress or @port fails,
            // because those columns are NOT NULL. Passing NULL for @name or @marking clears them.
            string query =  "CREATE PROCEDURE [controllers].[UpdateController] " +
                            "		@id				INT, " +
                            "		@name			NVARCHAR(50), " +
                            "		@marking		NVARCHAR(50), " +
                            "		@ipAddress		NVARCHAR(30), " +
                            "		@port			NVARCHAR(10) " +
                            "AS " +
                            "BEGIN " +
                            "    SET NOCOUNT ON; " +
                            "    /* Insert the new controller */	 " +
                            "    UPDATE  " +
                            "		[dbo].[Controllers] " +
                            "	SET " +
                            "		[Name] = @name, " +
                            "       [Marking] = @marking, " +
                            "       [IPAddress] = @ipAddress, " +
                            "       [Port] = @port " +
                            "	WHERE  " +
                            "		[Id] = @id; " +
                            "END;";

            // CREATE PROCEDURE must be alone in its batch, which holds here. It fails if a
            // procedure with this name already exists.
            _ = connection.CreateQuery(query).Execute();
        }
    }
}
