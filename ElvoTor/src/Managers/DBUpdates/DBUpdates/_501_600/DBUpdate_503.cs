/*
 * Installs dbo.cKeyTasks_CreateCKeyTask, which inserts one row into [cKeyTasks].[CurrentProject]
 * and then selects rows back by timestamp, system and user. Execute runs the whole definition as
 * one batch.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(503, "Create stored procedures [cKeyTasks].[CreateCKeyTask]")]
    public class DBUpdate_503 : DBUpdateBase
    {
        public DBUpdate_503()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The first nine parameters are required. Job order defaults to 1, and cylinder
            // quantity and the exported flag default to 0. In the INSERT, isnull(@fdTimestamp,
            // getdate()) stores the current time when no timestamp is given. The closing SELECT
            // matches fndTimestamp against @fdTimestamp together with system and user, so rows of
            // the same user and system written with the same timestamp all come back.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor
 * [cKeyTasks].[CreateCKeyTask]                                       
 * Author: Alex Morgan
 * Date: 23/02/2015      
 *=========================================== */
CREATE OR ALTER   PROCEDURE [dbo].[cKeyTasks_CreateCKeyTask]
		@fnSystemID				INT,  
		@fnUserID				INT,
		@fcUserName				NVARCHAR(25),
		@fcUserLastName			NVARCHAR(50),
		@fnKeyID				INT,        
		@fcKeyName				NVARCHAR(20),
		@fnJobID				INT,
		@fnCKeyTaskType			INT,        -- Create CKey, Update CKey, Revoke CKey
		@fnStatus				INT,
		@fnJobOrderID			INT	= 1,
		@fdTimestamp			datetime = null,
		@fnQuantityCylinders    INT = 0,
		@fnExported				SMALLINT = 0
AS
BEGIN
	SET NOCOUNT ON;

	if @fdTimestamp = null
		set @fdTimestamp = getdate();

	INSERT INTO [cKeyTasks].[CurrentProject] (fnSystemID, fnUserID, fcUserName, fcUserLastName, fnKeyID, fcKeyName, fnJobID, fndTimestamp, fnCKeyTaskType, fnStatus, fnJobOrderID, fnQuantityCylinders, fnExported)
	VALUES (@fnSystemID, @fnUserID, @fcUserName, @fcUserLastName, @fnKeyID, @fcKeyName, @fnJobID, isnull(@fdTimestamp, getdate()), @fnCKeyTaskType, @fnStatus, @fnJobOrderID, @fnQuantityCylinders , @fnExported);

	SELECT * FROM [cKeyTasks].[CurrentProject] WHERE fndTimestamp = @fdTimestamp AND fnSystemID = @fnSystemID AND fnUserID = @fnUserID;
END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
