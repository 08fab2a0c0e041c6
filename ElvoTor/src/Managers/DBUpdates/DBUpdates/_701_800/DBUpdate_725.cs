/*
 * Changes [cKeys].[cKeys].[IDExternal] to a nullable varchar(36). Stored values must convert and
 * fit in 36 characters, or the statement fails. Update 724 removes the index on this column first.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(725, "Change IDExternal field to VarChar(36) in C-Keys")]
    public class DBUpdate_725 : DBUpdateBase
    {
        public DBUpdate_725()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            var numberOfRowsAffected = connection.CreateQuery("ALTER TABLE [cKeys].[cKeys] ALTER COLUMN [IDExternal] [varchar](36) NULL").Execute();
        }
    }
}
