/*
 * Redefines the procedure [jobs].[CreateJob] so that it also stores fcExtraData, the column added
 * in update 527, and returns the inserted job row.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(528, "Change the stored procedure [jobs].[CreateJob]")]
    public class DBUpdate_528 : DBUpdateBase
    {
        public DBUpdate_528()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // This procedure lives in the jobs schema, unlike the dbo-prefixed procedures of the
            // other updates. The caller supplies the job ID, and the closing SELECT reads rows
            // back by that ID alone. Only the first four parameters are required: text fields
            // default to NULL, and the four int and four float values default to 0.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor                              
 * [jobs].[CreateJob] 
 * Autor: Alex Morgan
 * 12/11/2015
 *=========================================== */
CREATE OR ALTER   PROCEDURE [jobs].[CreateJob]
	@fnJobID INT,
	@fnType SMALLINT,
	@fcName nvarchar(60),
	@fnSystemID INT,
	@fcParameters NVARCHAR(MAX) = null,
	@fcResult NVARCHAR(MAX) = null,
	@fcExtraData NVARCHAR(MAX) = null,
	@fnValue1 INT = 0,
	@fnValue2 INT = 0,
	@fnValue3 INT = 0,
	@fnValue4 INT = 0,
	@ffValue1 FLOAT = 0,
	@ffValue2 FLOAT = 0,
	@ffValue3 FLOAT = 0,
	@ffValue4 FLOAT = 0
AS
BEGIN
	SET NOCOUNT ON;

	INSERT INTO [jobs].[CurrentProject] (fnJobID, fnType, fcName, fnSystemID, fcParameters, fcResult, fcExtraData, fnValue1, fnValue2, fnValue3, fnValue4, ffValue1, ffValue2, ffValue3, ffValue4)
	VALUES (@fnJobID, @fnType, @fcName, @fnSystemID, @fcParameters, @fcResult, @fcExtraData, @fnValue1, @fnValue2, @fnValue3, @fnValue4, @ffValue1, @ffValue2, @ffValue3, @ffValue4);

	SELECT * FROM [jobs].[CurrentProject] WHERE fnJobID = @fnJobID;
END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
