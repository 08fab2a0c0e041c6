/*
 * Creates the two audit tables of the AuditTrailKeys schema, CurrentProject_Temp and
 * CurrentProject, with two CREATE TABLE statements run in order. The schema comes from update 511
 * and must exist first. The layout mirrors the cylinder audit tables of update 510, with
 * fnKeyTaskID and foKeyCode in place of fcType and foSoftwareCode.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(512, "Create autidTrailKeys Schema")]
    public class DBUpdate_512 : DBUpdateBase
    {
        public DBUpdate_512()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // fnAuditTrailKeyTempID has no identity, so each insert must supply it; update 518
            // fills it with the ID the main table generated.
            string query = @"CREATE TABLE [AuditTrailKeys].[CurrentProject_Temp]
                            ([fnAuditTrailKeyTempID] [int] NOT NULL,
				              [fnSystemID] [int] NULL,
				              [fnCylinderID] [int] NULL,
				              [fnUserID] [int] NULL,
				              [fnMasterID] [int] NULL,
				              [fnKeyTaskID] [int] NULL,
				              [foKeyCode] [varchar](1999) NULL,
				              [fdTimestamp] [datetime] NULL,
				              [fdLastTimestamp] [datetime] NULL,
				              [foIDKEYOutPut] [varchar](1999) NULL,
				              [fnRecordStatus] [int] NULL)";
            IDatabaseRows r1 = connection
                .CreateQuery(query)
                .ExecuteQuery();
            // fnAuditTrailKeyID is IDENTITY(1,1), so inserts omit it, and a positional VALUES list
            // starts at fnSystemID.
            query = @"CREATE TABLE [AuditTrailKeys].[CurrentProject](
	                    [fnAuditTrailKeyID] [int] IDENTITY(1,1) NOT NULL,
	                    [fnSystemID] [int] NULL,
	                    [fnCylinderID] [int] NULL,
	                    [fnUserID] [int] NULL,
	                    [fnMasterID] [int] NULL,
	                    [fnKeyTaskID] [int] NULL,
	                    [foKeyCode] [varchar](1999) NULL,
	                    [fdTimestamp] [datetime] NULL,
	                    [foIDKEYOutPut] [varchar](1999) NULL)";
            IDatabaseRows r2 = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
