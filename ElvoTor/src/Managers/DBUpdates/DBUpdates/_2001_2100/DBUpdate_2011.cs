/*
 * Database update 2011 executes [remotePDs].[ChangeStoredProcedure__UpdateRemotePD] once, with no
 * parameters. Its description pairs it with update 2010, which changes the matching create
 * procedure for Hostname.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2011, "Change Stored Procedure [remotePDs].[UpdateRemotePD] to support Hostname field")]
    public class DBUpdate_2011 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2011()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // Update 2015 executes this same procedure name again under its own number, that time
            // for LastHeartbeat.
            int rowsAffected = connection.CreateQuery("EXECUTE [remotePDs].[ChangeStoredProcedure__UpdateRemotePD]")
                .Execute();
        }

        #endregion
    }
}
