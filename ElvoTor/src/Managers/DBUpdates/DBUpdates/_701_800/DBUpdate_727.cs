/*
 * Drops the index IX_cylinders_IDExternal_SystemID from [cylinders].[cylinders] when sys.indexes
 * lists an index of that name, so running it again does nothing. Only the index changes; the
 * table's rows and columns stay as they are.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(727, "Delete the constraints for the field IDExternal into the Cylinders table")]
    public class DBUpdate_727 : DBUpdateBase
    {
        public DBUpdate_727()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            var numberOfRowsAffected = connection.CreateQuery("IF EXISTS (SELECT name FROM sys.indexes WHERE name = 'IX_cylinders_IDExternal_SystemID')" +
                " DROP INDEX [IX_cylinders_IDExternal_SystemID] ON [cylinders].[cylinders]").Execute();
        }
    }
}
