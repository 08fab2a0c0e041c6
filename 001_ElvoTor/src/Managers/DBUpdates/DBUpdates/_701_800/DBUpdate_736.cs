using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    /// <summary>
    /// Runs one stored script that changes IDExternal in MechanicalKeys to VarChar(36); the
    /// returned row count is not checked.
    /// </summary>
    [DBUpdateInformation(736, "Change IDExternal field to VarChar(36) in MechanicalKeys")]
    public class DBUpdate_736 : DBUpdateBase
    {
        public DBUpdate_736() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // Any failure in the script surfaces as an exception from Execute; nothing here
            // catches it.
            int added = connection.CreateQuery("DBQueries.UpdateDB.Update736.query").Execute();
        }
    }
}
