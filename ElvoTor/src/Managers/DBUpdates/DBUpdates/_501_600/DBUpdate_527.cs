/*
 * Adds a nullable NVARCHAR(MAX) column, fcExtraData, to [jobs].[CurrentProject] only when
 * COL_LENGTH reports it missing, so running the batch again leaves the table unchanged. Update 528
 * writes to this column.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(527, "Add the field ExtraData to the Jobs Table")]
    public class DBUpdate_527 : DBUpdateBase
    {
        public DBUpdate_527()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            string query = @"
            IF COL_LENGTH('[jobs].[CurrentProject]','fcExtraData') IS NULL
            BEGIN
                ALTER TABLE [jobs].[CurrentProject]
                    ADD [fcExtraData] NVARCHAR (MAX) NULL;
            END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
