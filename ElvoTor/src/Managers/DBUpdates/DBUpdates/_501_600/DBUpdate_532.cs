/*
 * Adds two nullable VARBINARY(1024) columns, farListSizesA and farListSizesB, to both
 * [cylinders].[CurrentProject] and [cylinderstemp].[CurrentProject]. Update 533 fills the live
 * table's copies, and update 534 writes both tables.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(532, "Add List Sizes fields to the Cylinders table")]
    public class DBUpdate_532 : DBUpdateBase
    {
        public DBUpdate_532()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Both ALTER TABLE statements run in one batch without a separator, which T-SQL
            // accepts. With no existence check, a second run fails on duplicate columns.
            string query = @"ALTER TABLE [cylinders].[CurrentProject] 
                             ADD   [farListSizesA] VARBINARY(1024) NULL,
	                                [farListSizesB] VARBINARY(1024) NULL
             ALTER TABLE [cylinderstemp].[CurrentProject] 
                             ADD   [farListSizesA] VARBINARY(1024) NULL,
	                                [farListSizesB] VARBINARY(1024) NULL";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
