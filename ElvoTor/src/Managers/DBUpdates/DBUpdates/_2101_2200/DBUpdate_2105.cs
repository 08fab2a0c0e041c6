/*
 * Database update 2105 executes [auditTrailKeys].[AddColumn__IDRemotePD] once, with no parameters.
 * Its attribute registers it as adding IDRemotePD to the AuditTrailKeys table.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2101_2200
{
    [DBUpdateInformation(2105, "Add IDRemotePD in AuditTrailKeys table")]
    public class DBUpdate_2105 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2105()
        {
        }

        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // No arguments are sent, so the column definition is held entirely by the procedure.
            int rowsAffected = connection.CreateQuery("EXECUTE [auditTrailKeys].[AddColumn__IDRemotePD]")
                .Execute();
        }

        #endregion
    }
}
