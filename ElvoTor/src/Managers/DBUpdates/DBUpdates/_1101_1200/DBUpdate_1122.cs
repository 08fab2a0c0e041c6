/*
 * For each system listed in sys.SystemS, sets its cElectronicKeyNextId counter to one above its
 * highest electronic key ID, unless update 1084 is already recorded as applied. System IDs are
 * read into a list and that reader is closed first. Then each system's keys are loaded through the
 * GetElectronicKeysBySystem stored procedure and an ElectronicKeyFieldIndexer, ordered by ID, and
 * the last ID plus one is written. Systems without keys keep their counter.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.Linq;

// update next id electronic key from system counters

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1122,
        "Update next id electronic key in system counters")]
    public class DBUpdate_1122 : DBUpdateBase
    {

        public DBUpdate_1122()
        {

        }

        public override void Execute(
            IDatabaseConnection connection)
        {
            var dbUpdtateId = 1084;

            var dbManager = ServiceLocator.Current.GetService<IDatabaseManager>();
            var iSDbUpdateApplied = dbManager.IsDBUpdateApplied(dbUpdtateId, connection);

            // If update 1084 is recorded, the method stops before any read or write.
            if (iSDbUpdateApplied)
                return;

            var systemRows = connection.CreateQuery(
                @"
                SELECT [ID],[name]
                FROM [sys].[SystemS]
                ")
                .ExecuteQuery();

            // The row count is taken first, and NextRow advances the cursor after each read.
            // Gathering all IDs lets this reader close before the per-system commands below open
            // their own.
            int rows = systemRows.CountRows();
            List<int> systemIDs = new List<int>();
            for (int i = 0; i < rows; i++)
            {
                int SystemID = systemRows.GetInteger(0);
                string Name = systemRows.GetString(1).Trim();
                systemIDs.Add(SystemID);
                systemRows.NextRow();
            }
            systemRows.Close();

            rows = systemIDs.Count;
            for (int s = 0; s < rows; s++)
            {
                // systemIDs contains all system IDs in DB
                int systemId = systemIDs[s];

                ElectronicKeyFieldIndexer indexer = new ElectronicKeyFieldIndexer();

                var eKeys = new System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.ElectronicKey>();

                var databaseCommand = connection.CreateCommand(StoredProcedureNames.ElectronicKeys.GetElectronicKeysBySystem);
                databaseCommand.AddParameter("System", DatabaseParameterFieldType.Integer, systemId);
                // The indexer passed to ExecuteQuery is the same one whose Read turns each row
                // into an ElectronicKey.
                IDatabaseRows rowsIter = databaseCommand.ExecuteQuery(indexer);

                ElvoTor.DataModel.ElectronicKey eKey;
                int count = rowsIter.CountRows();
                // index only counts the rows; each Read takes the current row, and NextRow then
                // moves on.
                for (int index = 1; index <= count; index++)
                {
                    eKey = indexer.Read(rowsIter);
                    eKeys.Add(eKey);
                    rowsIter.NextRow();
                }

                rowsIter.Close();
                // last electronicKey in system provided
                var electronicKeys = new List<ElvoTor.DataModel.ElectronicKey>(eKeys).OrderBy(c => c.ID).ToList();

                var systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

                // An empty list means this system has no key, so no UPDATE is sent and its counter
                // stays as it was.
                if (electronicKeys.Count == 0)
                    continue;

                // Example: key IDs 12, 3 and 7 sort to [3, 7, 12], so the counter is set to 13.
                // Only the row whose [System] equals systemId changes, and assigning [System] its
                // own value leaves it as is.
                var rowsAffected = connection.CreateQuery(
                @"
                    UPDATE 
                        [cElectronicKeyNextId]
                    SET
                        [System] = @systemId
                        ,[counter] = @lastEKey
                    WHERE
                        [System] = @systemId
                ").
                    AddParameter("systemId", DatabaseParameterFieldType.Integer, systemId).
                    AddParameter("lastEKey", DatabaseParameterFieldType.Integer, electronicKeys[electronicKeys.Count()-1].ID + 1).
                    Execute();
            }
        }

    }
}
