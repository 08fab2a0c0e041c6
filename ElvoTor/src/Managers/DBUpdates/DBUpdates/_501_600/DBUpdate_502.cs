/*
 * Installs dbo.cKeyTasks_GetCKeyTaskByJob, which returns the [cKeyTasks].[CurrentProject] rows
 * that match both a system ID and a job ID, through one CREATE OR ALTER batch.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(502, "Create stored procedures [cKeyTasks].[GetCKeyTaskByJob]")]
    public class DBUpdate_502 : DBUpdateBase
    {
        public DBUpdate_502()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // @fnJobID defaults to 1, so a caller passing only the system ID gets that system's
            // job 1 rows rather than all its jobs. Passing NULL matches nothing, because an
            // equality test against NULL is not true.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor
 * [cKeyTasks].[GetCKeyTaskByJob]                                       
 * Author: Alex Morgan
 * Date: 23/02/2015      
 *=========================================== */
CREATE OR ALTER   PROCEDURE [dbo].[cKeyTasks_GetCKeyTaskByJob]
	@fnSystemID INT,
	@fnJobID INT = 1
AS
BEGIN
	SET NOCOUNT ON;
	-- Return cursor
	SELECT * FROM [cKeyTasks].[CurrentProject] WHERE fnSystemID = @fnSystemID AND fnJobID = @fnJobID;
END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
