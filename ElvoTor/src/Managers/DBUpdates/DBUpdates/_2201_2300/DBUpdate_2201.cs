using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2201_2300
{
    /// <summary>
    /// Turns the two lockchart filter columns from true/false into integer filter values and
    /// converts each user's stored settings.
    /// </summary>
    [DBUpdateInformation(2201, "Change lockchart filter types")]
    public class DBUpdate_2201 : DBUpdateBase
    {
        public DBUpdate_2201() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The procedure is altered before the columns change type. Its parameters stay bit
            // here, while the columns become int.
            int updated = connection.CreateQuery(@"ALTER PROCEDURE UpdateUserConfiguration(@DefaultSelectionLists int, @SavedLocations int, @UserSelectionLists int, @LockchartShowAllSystems bit, @LockchartShowOnlyElectronicLocks bit, @LockchartMinimizeMechanicalLocks bit) AS UPDATE ConfigUser SET Selection = @DefaultSelectionLists, SaveLocation = @SavedLocations, UserSelection = @UserSelectionLists, LockchartShowAll = @LockchartShowAllSystems, LockchartShowOnlyElectronic = @LockchartShowOnlyElectronicLocks, LockchartMinimize = @LockchartMinimizeMechanicalLocks").Execute();
            // Existing bit values become 0 or 1 as int. The loop below then replaces them with the
            // new codes.
            int updated2 = connection.CreateQuery(@"ALTER TABLE ConfigUser ALTER COLUMN LockchartShowAll int NOT NULL").Execute();
            int updated3 = connection.CreateQuery(@"ALTER TABLE ConfigUser ALTER COLUMN LockchartShowOnlyElectronic int NOT NULL").Execute();

            // Only users that are not deleted are converted. Rows for deleted users keep their 0/1
            // value.
            IDatabaseRows rows = connection.CreateQuery(@"SELECT ID FROM USERS WHERE Deleted = 0").ExecuteQuery();
            int count = rows.CountRows();
            List<int> users = new List<int>();

            for (int i = 0; i < count; i++)
            {
                int userID = rows.GetInteger(0);
                string userLogin = rows.GetString(1).Trim();

                users.Add(userID);

                rows.NextRow();
            }

            // The reader must be closed before the same connection runs the per-user queries.
            rows.Close();

            count = users.Count;

            for (int i = 0; i < count; i++)
            {
                int userID = users[i];

                // Systems are selected where OriginID equals the user ID.
                rows = connection.CreateQuery(@"SELECT ID FROM Systems WHERE Deleted = 0 AND OriginID = @OriginID")
                    .AddParameter("@OriginID", DatabaseParameterFieldType.Integer, userID)
                    .ExecuteQuery();
                int systemsCount = rows.CountRows();

                List<int> systems = new List<int>();

                for (int j = 0; j < systemsCount; j++)
                {
                    int id = rows.GetInteger(0);

                    systems.Add(id);

                    rows.NextRow();
                }
                rows.Close();

                for (int j = 0; j < systemsCount; j++)
                {
                    int systemID = systems[j];
                    UserConfigurationFieldIndexer configIndexer = new UserConfigurationFieldIndexer();
                    IDatabaseCommand command = connection.CreateCommand(Database.DBStoredProcedureNames.StoredProcedureNames.UserConfiguration.GetUserConfiguration)
                        .AddParameter("@UserID", DatabaseParameterFieldType.Integer, userID)
                        .AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, systemID);

                    IDatabaseRows rowsConfigs = command.ExecuteQuery(configIndexer);

                    // A user with no configuration row for a system is skipped, and no row is
                    // created.
                    if (rowsConfigs.HasRows())
                    {
                        UserConfiguration readedConfig = configIndexer.Read(rowsConfigs);
                        int valueLockchartShowAll = 0;
                        int valueLockchartShowOnlyElectronic = 0;

                        // Mapping: ShowAll true gives 0 and false gives 3. OnlyElectronic true
                        // gives 8 and false gives 0.
                        if (!readedConfig.Lists.LockchartShowAll)
                        {
                            valueLockchartShowAll = 3;
                        }

                        if (readedConfig.Lists.LockchartShowOnlyElectronic)
                        {
                            valueLockchartShowOnlyElectronic = 8;
                        }

                        IDatabaseQuery updateQuery = connection.CreateQuery(@"UPDATE ConfigUser SET LockchartShowAll = @LockchartShowAll, LockchartShowOnlyElectronic = @LockchartShowOnlyElectronic WHERE UserID = @UserID AND IDSystem = @IDSystem");

                        updateQuery
                            .AddParameter("@LockchartShowAll", DatabaseParameterFieldType.Integer, valueLockchartShowAll)
                            .AddParameter("@LockchartShowOnlyElectronic", DatabaseParameterFieldType.Integer, valueLockchartShowOnlyElectronic)
                            .AddParameter("@UserID", DatabaseParameterFieldType.Integer, userID)
                            .AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, systemID);

                        int affectedRows = updateQuery.Execute();
                    }
                    // Closed on every path so the next GetUserConfiguration call can use the
                    // connection.
                    rowsConfigs.Close();
                }
            }
        }
    }
}
