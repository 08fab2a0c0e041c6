/*
 * Installs dbo.cKeyTasks_DeleteCKeyTasksBySystem, which deletes every [cKeyTasks].[CurrentProject]
 * row of one system and then returns an empty result set.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(504, "Create stored procedures [cKeyTasks].[DeleteCKeyTasksBySystem]")]
    public class DBUpdate_504 : DBUpdateBase
    {
        public DBUpdate_504()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // WHERE 0=1 makes the SELECT return the table's column layout with zero rows, so the
            // caller still receives one result set. SET NOCOUNT ON keeps the deleted-row count out
            // of the messages, so that count is not reported back.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor
 * [cKeyTasks].[DeleteCKeyTasksBySystem]                                       
 * Author: Alex Morgan
 * Date: 26/02/2015      
 *=========================================== */
CREATE OR ALTER   PROCEDURE [dbo].[cKeyTasks_DeleteCKeyTasksBySystem]
	@fnSystemID INT
AS
BEGIN
	SET NOCOUNT ON;
	DELETE [cKeyTasks].[CurrentProject]  WHERE fnSystemID = @fnSystemID;
	-- Return cursor
	SELECT * FROM [cKeyTasks].[CurrentProject] WHERE 0=1;		-- Returns empty cursor
END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
