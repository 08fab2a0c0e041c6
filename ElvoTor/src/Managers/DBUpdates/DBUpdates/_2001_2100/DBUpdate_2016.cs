/*
 * Database update 2016 executes, one after the other and with no parameters, the change procedures
 * for [remotePDs].[CreateRemotePD] and [controllers].[CreateController].
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2016, "Change Stored Procedure [remotePDs].[CreateRemotePD] and [controllers].[CreateController] to support LastHeartbeat field")]
    public class DBUpdate_2016 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2016()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // This is the same procedure name that update 2010 executes. Here it runs again under
            // this update's number, for the LastHeartbeat field.
            int rowsAffected = connection.CreateQuery("EXECUTE [remotePDs].[ChangeStoredProcedure__CreateRemotePD]")
                .Execute();
            rowsAffected = connection.CreateQuery("EXECUTE [controllers].[ChangeStoredProcedure__CreateController]")
                .Execute();
        }

        #endregion
    }
}
