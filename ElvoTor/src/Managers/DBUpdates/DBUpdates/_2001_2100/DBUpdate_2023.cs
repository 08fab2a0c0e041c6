/*
 * Database update 2023 executes
 * [controllerTaskReceivedNotifications].[CreateStoredProcedure__DeleteControllerTaskReceivedNotificationsBySystem]
 * once, with no parameters. That procedure is named for creating a by-system delete procedure.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2023, "Create the stored procedure [controllerTaskReceivedNotifications].[DeleteControllerTaskReceivedNotificationsBySystem]")]
    public class DBUpdate_2023 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2023()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // Nothing is passed in. What the created procedure deletes, and which system value it
            // filters on, is defined on the server side.
            int rowsAffected = connection.CreateQuery("EXECUTE [controllerTaskReceivedNotifications].[CreateStoredProcedure__DeleteControllerTaskReceivedNotificationsBySystem]")
                .Execute();
        }

        #endregion
    }
}
