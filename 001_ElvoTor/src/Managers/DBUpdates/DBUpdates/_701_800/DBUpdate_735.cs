using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    /// <summary>
    /// Comes after 734 so that CreateKeyGroup takes ExternalID as VarChar only once the KeyGroups
    /// column has been changed.
    /// </summary>
    [DBUpdateInformation(735, "Change Stored Procedure [keyGroups].[CreateKeyGroup] to handle ExternalID as VarChar")]
    public class DBUpdate_735 : DBUpdateBase
    {
        public DBUpdate_735() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The returned count is ignored; whether the procedure is replaced depends only on the
            // script's own statements.
            int added = connection.CreateQuery("DBQueries.UpdateDB.Update735.query").Execute();
        }
    }
}
