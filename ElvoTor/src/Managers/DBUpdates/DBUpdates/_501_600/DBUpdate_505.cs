/*
 * Installs dbo.cKeyTasks_DeleteCKeyTasksByJob, which deletes the [cKeyTasks].[CurrentProject] rows
 * of one system and one job, then returns the table's columns with zero rows.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(505, "Create stored procedures [cKeyTasks].[DeleteCKeyTasksByJob]")]
    public class DBUpdate_505 : DBUpdateBase
    {
        public DBUpdate_505()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // @fnJobID defaults to 1, so a call with only a system ID deletes that system's job 1
            // rows and leaves its other jobs untouched. The name in the header block is an SQL
            // comment; only the CREATE line decides which object is defined.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor
 * [customers].[CreateCustomer]                                       
 * Author: Alex Morgan
 * Date: 23/02/2015      
 *=========================================== */
CREATE OR ALTER   PROCEDURE [dbo].[cKeyTasks_DeleteCKeyTasksByJob]
	@fnSystemID INT,
	@fnJobID  INT = 1
AS
BEGIN
	SET NOCOUNT ON;
	DELETE [cKeyTasks].[CurrentProject]  WHERE fnSystemID = @fnSystemID AND fnJobID = @fnJobID;
	-- Return cursor
	SELECT * FROM [cKeyTasks].[CurrentProject] WHERE 0=1;		-- Returns empty cursor
END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
