/*
 * Runs a single query through CreateQuery with no parameters and ignores the count it returns.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(738, "Change IDExternal field to VarChar(36) in RemotePDs")]
    public class DBUpdate_738 : DBUpdateBase
    {
        public DBUpdate_738() { }

        public override void Execute(IDatabaseConnection connection)
        {
            int added = connection.CreateQuery("DBQueries.UpdateDB.Update738.query").Execute();
        }
    }
}
