/*
 * Drops the index IX_cKeys_IDExternal_SystemID from [cKeys].[cKeys] if sys.indexes lists an index
 * of that name, so a rerun does nothing. Update 725 then changes the IDExternal column this index
 * covers.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(724, "Delete the constraints for the field IDExternal into the C-Keys table")]
    public class DBUpdate_724 : DBUpdateBase
    {
        public DBUpdate_724()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            var numberOfRowsAffected = connection.CreateQuery("" +
                "IF EXISTS (SELECT name FROM sys.indexes WHERE name = 'IX_cKeys_IDExternal_SystemID')" +
                " DROP INDEX [IX_cKeys_IDExternal_SystemID] ON [cKeys].[cKeys]").Execute();
        }
    }
}
