using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    /// <summary>
    /// Comes after 736 so that CreateMechanicalKey takes ExternalID as VarChar only once the
    /// MechanicalKeys column has been changed.
    /// </summary>
    [DBUpdateInformation(737, "Change Stored Procedure [mechanicalKeys].[CreateMechanicalKey] to handle ExternalID as VarChar")]
    public class DBUpdate_737 : DBUpdateBase
    {
        public DBUpdate_737() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The returned count is ignored; whether the procedure is replaced depends only on the
            // script's own statements.
            int added = connection.CreateQuery("DBQueries.UpdateDB.Update737.query").Execute();
        }
    }
}
