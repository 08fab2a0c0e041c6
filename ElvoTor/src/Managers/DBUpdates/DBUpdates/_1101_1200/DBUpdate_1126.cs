/*
 * Sets each system's cCKeyNextId counter to one above the highest C-key ID found for that system,
 * and skips all of the work when update 1088 is recorded as applied. All IDs from sys.SystemS are
 * collected and the reader closed. Then, per system, the GetCKeysBySystem procedure is run, its
 * rows are read through a CKeyFieldIndexer into a collection and sorted by ID, and the largest ID
 * plus one is written back.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.Linq;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1126,
        "Update next id ckey in system counters")]
    public class DBUpdate_1126 : DBUpdateBase
    {

        public DBUpdate_1126()
        {

        }

        public override void Execute(
            IDatabaseConnection connection)
        {
            var dbUpdtateId = 1088;

            var dbManager = ServiceLocator.Current.GetService<IDatabaseManager>();
            var iSDbUpdateApplied = dbManager.IsDBUpdateApplied(dbUpdtateId, connection);

            // When update 1088 is already recorded, nothing is queried or changed.
            if (iSDbUpdateApplied)
                return;

            var systemRows = connection.CreateQuery(
                @"
                SELECT [ID],[name]
                FROM [sys].[SystemS]
                ")
                .ExecuteQuery();

            // IDs are gathered into a list, so the system query's reader is closed before any
            // C-key command runs on the connection.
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

                CKeyFieldIndexer indexer = new CKeyFieldIndexer();

                var cKeys = new System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.CKey>();

                var databaseCommand = connection.CreateCommand(StoredProcedureNames.CKeys.GetCKeysBySystem);
                databaseCommand.AddParameter("System", DatabaseParameterFieldType.Integer, systemId);
                // The indexer given to ExecuteQuery is the one whose Read turns each row into a
                // CKey.
                IDatabaseRows rowsIter = databaseCommand.ExecuteQuery(indexer);

                ElvoTor.DataModel.CKey eKey;
                int count = rowsIter.CountRows();
                // The loop variable only counts rows; the cursor moves through NextRow after each
                // Read.
                for (int index = 1; index <= count; index++)
                {
                    eKey = indexer.Read(rowsIter);
                    cKeys.Add(eKey);
                    rowsIter.NextRow();
                }

                rowsIter.Close();
                // last ckey in system provided
                var ckeys = new List<ElvoTor.DataModel.CKey>(cKeys).OrderBy(c => c.ID).ToList();

                // A system without C-keys gets no UPDATE, so its counter keeps its current value.
                if (ckeys.Count == 0)
                    continue;

                // Example: C-key IDs 40, 41 and 45 leave 45 last after sorting, so the counter
                // becomes 46. The WHERE limits the change to this system's row; if no such row
                // exists, nothing is updated.
                var rowsAffected = connection.CreateQuery(
                @"
                    UPDATE 
                        [cCKeyNextId]
                    SET
                        [System] = @systemId
                        ,[counter] = @lastCkey
                    WHERE
                        [System] = @systemId
                ").
                    AddParameter("systemId", DatabaseParameterFieldType.Integer, systemId).
                    AddParameter("lastCkey", DatabaseParameterFieldType.Integer, ckeys[ckeys.Count() - 1].ID+1).
                    Execute();
            }
        }

    }
}
