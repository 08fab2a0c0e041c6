/*
 * Adds a NULL-able UseApproverKey bit column to sys.cSystem, then sets it to true for each system
 * in sys.SystemS that has a cSystem row with the same ID. Unlike the counter updates, it checks no
 * earlier update before running. cSystem rows whose ID is not in SystemS keep NULL.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using System.Collections.Generic;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1127,
        "Alter table Systems to add the field to control the Approver C-Key functionality")]
    public class DBUpdate_1127 : DBUpdateBase
    {
        public DBUpdate_1127()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The column must exist before the loop, since each UPDATE below assigns it. Existing
            // rows start out NULL.
            var cKeyRowsAffected = connection.CreateQuery(
                @"
                    Alter table 
                        [sys].[cSystem]
                    ADD
                        [UseApproverKey] bit NULL
                ").Execute();

            var systemRows = connection.CreateQuery(
                @"
                SELECT [ID],[name]
                FROM [sys].[SystemS]
                ")
                .ExecuteQuery();

            // All system IDs are read and the reader closed before the loop issues its own queries
            // on the same connection.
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
                // Example: with systems 1, 2 and 3 and cSystem rows only for 1 and 3, rows 1 and 3
                // end with UseApproverKey true, and no row is made for 2.
                int SystemID = systemIDs[s];

                // Define if any system exist in cSystem table
                var databaseQuery = connection
                    .CreateQuery("SELECT * FROM [sys].[cSystem] WHERE [ID] = @id")
                    .AddParameter("id", DatabaseParameterFieldType.Integer, SystemID);

                // HasRows only tests that a matching row exists; its columns are not read.
                var rowsFindCSystem = databaseQuery.ExecuteQuery();
                bool hasCSystem = rowsFindCSystem.HasRows();
                rowsFindCSystem.Close();

                // A system with no cSystem row is skipped; the reader is closed before any
                // update runs.
                if (hasCSystem)
                {
                    // System exist in cSystem we need to update the UseApproverKey
                    var rowsAffected = connection.CreateQuery(
                        @"UPDATE [sys].[cSystem] SET [UseApproverKey] = @approverKey WHERE [ID] = @id"
                    )
                        .AddParameter("id", DatabaseParameterFieldType.Integer, SystemID)
                        .AddParameter("approverKey", DatabaseParameterFieldType.Boolean, true)
                        .Execute();
                }
                 
            }


        }
    }
}
