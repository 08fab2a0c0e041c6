/*
 * Runs, as a single query on the given connection, the SQL text that
 * DatabaseProcedures.Get_cylindersUpdateCylinder returns. The procedure's content is decided in
 * that method, so changing the procedure means changing that method rather than this class.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(659, "Change the stored procedure [cylinders].[UpdateCylinder] to handle 50 characters for the Article number")]
    public class DBUpdate_659 : DBUpdateBase
    {
        public DBUpdate_659() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(Database.Types.DatabaseProcedures.Get_cylindersUpdateCylinder()).Execute();
        }
    }

    #endregion
}
