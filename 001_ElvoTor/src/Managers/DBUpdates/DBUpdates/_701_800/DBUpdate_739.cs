using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    /// <summary>
    /// Comes after 738 so that CreateRemotePD takes ExternalID as VarChar only once the RemotePDs
    /// column has been changed.
    /// </summary>
    [DBUpdateInformation(739, "Change Stored Procedure [remotePDs].[CreateRemotePD] to handle ExternalID as VarChar")]
    public class DBUpdate_739 : DBUpdateBase
    {
        public DBUpdate_739() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The returned count is ignored; whether the procedure is replaced depends only on the
            // script's own statements.
            int added = connection.CreateQuery("DBQueries.UpdateDB.Update739.query").Execute();
        }
    }
}
