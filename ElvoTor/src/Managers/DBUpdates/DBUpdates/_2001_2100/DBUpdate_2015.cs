/*
 * Database update 2015 executes, one after the other and with no parameters, the change procedures
 * for [remotePDs].[UpdateRemotePD] and [controllers].[UpdateController].
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2015, "Change Stored Procedure [remotePDs].[UpdateRemotePD] and [controllers].[UpdateController] to support LastHeartbeat field")]
    public class DBUpdate_2015 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2015()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // This is the same procedure name that update 2011 executes. Here it runs again under
            // this update's number, described as adding LastHeartbeat support.
            int rowsAffected = connection.CreateQuery("EXECUTE [remotePDs].[ChangeStoredProcedure__UpdateRemotePD]")
                .Execute();
            rowsAffected = connection.CreateQuery("EXECUTE [controllers].[ChangeStoredProcedure__UpdateController]")
                .Execute();
        }

        #endregion
    }
}
