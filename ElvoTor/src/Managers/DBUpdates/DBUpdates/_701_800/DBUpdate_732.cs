using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    /// <summary>
    /// Changes IDExternal in ElectronicKeys to VarChar(36); the
    /// returned row count is not checked.
    /// </summary>
    [DBUpdateInformation(732, "Change IDExternal field to VarChar(36) in ElectronicKeys")]
    public class DBUpdate_732 : DBUpdateBase
    {
        public DBUpdate_732() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // Any failure surfaces as an exception from Execute; nothing here
            // catches it.
            int added = connection.CreateQuery("ALTER TABLE [electronicKeys].[ElectronicKeys] ALTER COLUMN [IDExternal] VARCHAR(36) NULL").Execute();
        }
    }
}
