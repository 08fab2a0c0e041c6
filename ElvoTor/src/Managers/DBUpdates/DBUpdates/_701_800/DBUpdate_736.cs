using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    /// <summary>
    /// Changes IDExternal in MechanicalKeys to VarChar(36); the
    /// returned row count is not checked.
    /// </summary>
    [DBUpdateInformation(736, "Change IDExternal field to VarChar(36) in MechanicalKeys")]
    public class DBUpdate_736 : DBUpdateBase
    {
        public DBUpdate_736() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // Any failure surfaces as an exception from Execute; nothing here
            // catches it.
            int added = connection.CreateQuery("ALTER TABLE [mechanicalKeys].[MechanicalKeys] ALTER COLUMN [IDExternal] VARCHAR(36) NULL").Execute();
        }
    }
}
