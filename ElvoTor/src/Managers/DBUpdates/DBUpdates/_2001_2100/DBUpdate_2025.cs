/*
 * Database update 2025 executes two procedures in order: first
 * [controllerTaskReceivedNotifications].[AddColumn__Job], then the change procedure for
 * CreateControllerTaskReceivedNotification.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2025, "Add Job information to controllerTaskReceivedNotifications table")]
    public class DBUpdate_2025 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2025()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            int rowsAffected = connection.CreateQuery("EXECUTE [controllerTaskReceivedNotifications].[AddColumn__Job]")
                .Execute();
            // The procedure change runs only after the column procedure has returned without
            // throwing. Its target is the procedure whose creating procedure update 2022 executes.
            rowsAffected = connection.CreateQuery("EXECUTE [controllerTaskReceivedNotifications].[ChangeStoredProcedure__CreateControllerTaskReceivedNotification]")
                .Execute();
        }

        #endregion
    }
}
