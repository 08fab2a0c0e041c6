/*
 * Database update 2107 executes [aesGroups].[CreateStoredProcedure__GetGroupsByFCode] once, with
 * no parameters and with no check of prior state.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2101_2200
{
    [DBUpdateInformation(2107, "Create the stored procedure [aesGroups].[GetGroupsByFCode]")]
    public class DBUpdate_2107 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2107()
        {
        }

        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // Update 2155 executes this same procedure when it finds update 2107 not recorded as
            // applied.
            int rowsAffected = connection.CreateQuery("EXECUTE [aesGroups].[CreateStoredProcedure__GetGroupsByFCode]")
                .Execute();
        }

        #endregion
    }
}
