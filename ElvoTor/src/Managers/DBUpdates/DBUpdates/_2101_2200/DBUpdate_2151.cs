/*
 * Database update 2151 executes [electronicKeys].[ChangeStoredProcedure__CreateElectronicKey]
 * once, with no parameters, so that the create procedure handles AutomaticAT.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2101_2200
{
    [DBUpdateInformation(2151, "Change Stored Procedure [electronicKeys].[CreateElectronicKey] to handle AutomaticAT")]
    public class DBUpdate_2151 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2151()
        {
        }

        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // This pairs with update 2152, which runs the matching change procedure for
            // UpdateElectronicKey.
            int rowsAffected = connection.CreateQuery("EXECUTE [electronicKeys].[ChangeStoredProcedure__CreateElectronicKey]")
                .Execute();
        }

        #endregion
    }
}
