/*
 * Installs a stored procedure that returns every [cKeyTasks].[CurrentProject] row of one system
 * ID. Execute sends its definition to the server as a single batch on the given connection.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(501, "Create stored procedures [cKeyTasks].[GetCKeyTaskBySystem]")]
    public class DBUpdate_501 : DBUpdateBase
    {
        public DBUpdate_501()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The object created is dbo.cKeyTasks_GetCKeyTaskBySystem, not a procedure in the
            // cKeyTasks schema. CREATE OR ALTER replaces an existing definition, so a second run
            // does not fail on the name.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor
 * [cKeyTasks].[GetCKeyTaskBySystem]                                       
 * Author: Alex Morgan
 * Date: 23/02/2015      
 *=========================================== */
CREATE OR ALTER   PROCEDURE [dbo].[cKeyTasks_GetCKeyTaskBySystem]
	@fnSystemID INT
AS
BEGIN
	SET NOCOUNT ON;
	-- Return cursor
	SELECT * FROM [cKeyTasks].[CurrentProject] WHERE fnSystemID = @fnSystemID;
END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
