/*
 * Recreates [systemCounters].[UpdateSystemCounters] so that it also writes NextIDRemotePD.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(713, "Change Stored Procedure [systemCounters].[UpdateSystemCounters] to support NextIDRemotePD field")]
    public class DBUpdate_713 : DBUpdateBase
    {
        public DBUpdate_713()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The row is found by its own [ID], and every other column, SystemID included, is
            // overwritten from the parameters. A caller that changes one counter must therefore
            // pass the current values of all the others. An ID that matches no row updates
            // nothing.
            var numberOfRowsAffected = connection.CreateQuery("CREATE PROCEDURE [systemCounters].[UpdateSystemCounters]" +
                "(@ID INT, @SystemID INT, @IsLoadedToCPLD BIT, @NextIDLock INT, @NextIDKeyLine INT, @NextIDCKey INT," +
                " @NextIDElectronicKey INT, @NextIDCylinder INT," +
                "@NextIDRemotePD INT) AS" +
                " UPDATE [systemCounters].[systemCounters]" +
                " SET" +
                " [SystemID] = @SystemID, [IsLoadedToCPLD] = @IsLoadedToCPLD, [NextIDLock] = @NextIDLock, [NextIDKeyLine] = @NextIDKeyLine," +
                " [NextIDCKey] = @NextIDCKey, [NextIDElectronicKey] = @NextIDElectronicKey," +
                " [NextIDCylinder] = @NextIDCylinder, [NextIDRemotePD] = @NextIDRemotePD" +
                " WHERE [ID] = @ID").Execute();
        }
    }
}
