/*
 * Migration 680 writes the version string '6.8.0' into the VersionNumber column of
 * [versionControl].[Version].
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Types.Jobs;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Types.Accesses;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(680, "Update Stored Procedure [configuration].[UpdateConfiguration] to uhandle Default Key Validity and schedule settings")]
    public class DBUpdate_680 : DBUpdateBase
    {
        public DBUpdate_680()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // There is no WHERE clause, so every row of the table receives the value, and
            // countRows holds how many rows that was. An empty table stays empty.
            int countRows = connection.CreateQuery("UPDATE [versionControl].[Version] SET VersionNumber='6.8.0';").Execute();
        }
    }
}
