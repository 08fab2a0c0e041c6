/*
 * Migration 679 adds two columns to [configuration].[Configuration]: DefaultKeyValidity as
 * VARCHAR(500) and UseSchedule as INTEGER.
 */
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
    [DBUpdateInformation(679, "Add Default Key Validity and Use Schedule to the Date and Time Settings in Configuration")]
    public class DBUpdate_679 : DBUpdateBase
    {
        public DBUpdate_679()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Both columns allow NULL and have no default, so existing configuration rows hold
            // NULL in them and readers must handle a missing value.
            int countRows = connection.CreateQuery("ALTER TABLE [configuration].[Configuration] ADD [DefaultKeyValidity] VARCHAR(500) NULL; ALTER TABLE [configuration].[Configuration] ADD [UseSchedule] INTEGER NULL;").Execute();
        }
    }
}
