/*
 * Database update 2155 executes the same [aesGroups].[CreateStoredProcedure__GetGroupsByFCode]
 * procedure as update 2107. It first asks the IDatabaseManager service whether 2107 is already
 * recorded as applied, and does nothing if so.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2101_2200
{
    /// <summary>
    /// This DBUpdate is already present, but it must be executed if DBUpdate 2107 has not been executed
    /// </summary>
    [DBUpdateInformation(2155, "Create the stored procedure [aesGroups].[GetGroupsByFCode]")]
    public class DBUpdate_2155 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2155()
        {
        }

        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // A database with update 2107 applied returns early here, while one without it gets
            // the procedure executed below.
            int dbUpdate = 2107;

            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(dbUpdate, connection) == true)
            {
                return;
            }

            int rowsAffected = connection.CreateQuery("EXECUTE [aesGroups].[CreateStoredProcedure__GetGroupsByFCode]")
                .Execute();
        }

        #endregion
    }
}
