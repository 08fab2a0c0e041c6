/*
 * Changes [keyLines].[keyLines].[IDExternal] to a nullable varchar(36). Every stored value must
 * convert to that type and fit in 36 characters, or the ALTER fails.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(722, "Change IDExternal field to VarChar(36) in Key Lines")]
    public class DBUpdate_722 : DBUpdateBase
    {
        public DBUpdate_722()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            var numberOfRowsAffected = connection.CreateQuery("ALTER TABLE [keyLines].[keyLines] ALTER COLUMN [IDExternal] [varchar](36) NULL").Execute();
        }
    }
}
