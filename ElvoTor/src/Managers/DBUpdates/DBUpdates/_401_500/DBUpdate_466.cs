/*
 * Migration 466 removes the IDCylinder and IDElectronicKey columns from [jobs].[jobs], sending
 * both ALTER TABLE statements to the database in a single query.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(466, "Change Jobs Table To Delete IDCylinder and IDElectornicKey field")]
    public class DBUpdate_466 : DBUpdateBase
    {
        public DBUpdate_466()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The two statements are joined by a semicolon, so one Execute call runs both drops.
            int countRows = connection.CreateQuery("ALTER TABLE [jobs].[jobs] DROP COLUMN [IDCylinder]; ALTER TABLE [jobs].[jobs] DROP COLUMN [IDElectronicKey];").Execute();
        }
    }
}
