/*
 * Migration 467 adds an integer IDElement column to [jobs].[jobs].
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(467, "Change Jobs Table To Add the IDElement field")]
    public class DBUpdate_467 : DBUpdateBase
    {
        public DBUpdate_467()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // DEFAULT(0) lets a NOT NULL column be added to a table that already has rows; each
            // existing job gets 0.
            int countRows = connection.CreateQuery("ALTER TABLE [jobs].[jobs] ADD [IDElement] INTEGER DEFAULT(0) NOT NULL;").Execute();
        }
    }
}
