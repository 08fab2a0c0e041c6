/*
 * Creates the two audit tables of the AuditTrailCylinders schema, a working copy
 * CurrentProject_Temp and the main CurrentProject. It runs two CREATE TABLE statements one after
 * the other on the same connection. The schema must already exist, which update 509 provides.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(510, "Create autidTrailKeys Schema")]
    public class DBUpdate_510 : DBUpdateBase
    {
        public DBUpdate_510()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The temp table's ID column is a plain NOT NULL int with no identity, so every insert
            // must supply it. The table also carries fdLastTimestamp and fnRecordStatus, which the
            // main table lacks.
            string query = @"CREATE TABLE [AuditTrailCylinders].[CurrentProject_Temp]
                            ([fnAuditTrailCylinderTempID] [int] NOT NULL,
				              [fnSystemID] [int] NULL,
				              [fnCylinderID] [int] NULL,
				              [fnUserID] [int] NULL,
				              [fnMasterID] [int] NULL,
				              [fcType] [varchar](1) NULL,
				              [foSoftwareCode] [varchar](1999) NULL,
				              [fdTimestamp] [datetime] NULL,
				              [fdLastTimestamp] [datetime] NULL,
				              [foIDKEYOutPut] [varchar](1999) NULL,
				              [fnRecordStatus] [int] NULL)";
            IDatabaseRows r1 = connection
                .CreateQuery(query)
                .ExecuteQuery();
            // In the main table fnAuditTrailCylinderID is IDENTITY(1,1), so inserts leave it out
            // and the server numbers rows 1, 2, 3 and onward. If the first CREATE fails, this one
            // is never reached.
            query = @"CREATE TABLE [AuditTrailCylinders].[CurrentProject](
	                    [fnAuditTrailCylinderID] [int] IDENTITY(1,1) NOT NULL,
	                    [fnSystemID] [int] NULL,
	                    [fnCylinderID] [int] NULL,
	                    [fnUserID] [int] NULL,
	                    [fnMasterID] [int] NULL,
	                    [fcType] [varchar](1) NULL,
	                    [foSoftwareCode] [varchar](1999) NULL,
	                    [fdTimestamp] [datetime] NULL,
	                    [foIDKEYOutPut] [varchar](1999) NULL)";
            IDatabaseRows r2 = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
