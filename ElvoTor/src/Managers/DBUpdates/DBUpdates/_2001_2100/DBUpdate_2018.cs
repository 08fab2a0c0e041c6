/*
 * Database update 2018 executes two parameterless stored procedures. The first is for
 * [configuration].[CreateConfiguration] and the second is for
 * [configuration].[UpdateConfiguration], both described as supporting new remote fields.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2018, "Change Stored Procedure [configuration].[CreateConfiguration] and [configuration].[UpdateConfiguration] to support new remote fields")]
    public class DBUpdate_2018 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2018()
        {
        }

        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            int rowsAffected = connection.CreateQuery("EXECUTE [configuration].[ChangeStoredProcedure__CreateConfiguration]")
                .Execute();
            // This call runs second. A failure in the create-procedure call above stops Execute
            // before it gets here.
            rowsAffected = connection.CreateQuery("EXECUTE [configuration].[ChangeStoredProcedure__UpdateConfiguration]")
                .Execute();
        }

        #endregion
    }
}
