/*
 * Adds a nullable NVARCHAR(100) column, fnStatusChangedNotes, to both [cylinders].[CurrentProject]
 * and cylinderstemp.CurrentProject in one batch, so the live and temp cylinder tables keep the
 * same column.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(506, "Add field StatusChangedNotes in the Cylinder Table")]
    public class DBUpdate_506 : DBUpdateBase
    {
        public DBUpdate_506()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Neither ALTER checks whether the column exists, so the batch fails if either table
            // already has it.
            string query = @"
            ALTER TABLE [cylinders].[CurrentProject]
                ADD [fnStatusChangedNotes] NVARCHAR(100) NULL;
            ALTER TABLE cylinderstemp.CurrentProject
                ADD fnStatusChangedNotes NVARCHAR(100) NULL;";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
