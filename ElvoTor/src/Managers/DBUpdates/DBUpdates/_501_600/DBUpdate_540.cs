/*
 * Database update 540 reads file IDs from the ALT_BackupStorageFileNamesBySystem query. For each
 * ID it loads the stored document through the backwards storage manager and passes the document's
 * PID text through CLIQSecInfoDatabaseProtector.Protect. It then writes the resulting bytes back
 * with the FROMALT_SetCLIQSecureInfoPID command. All IDs are copied into a list before any
 * document is loaded, so the first row set has been read to its end before the per-file work runs
 * on the same connection.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(540, "Recover the CLIQ Secure Information from the Backwards Storage")]
    public class DBUpdate_540 : DBUpdateBase
    {
        public DBUpdate_540() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            IDatabaseRows rows = connection.CreateQuery(Properties.Resources.ALT_BackupStorageFileNamesBySystem).ExecuteQuery();
            int itemsCount = rows.CountRows();
            System.Collections.Generic.List<int> fileIDs = new System.Collections.Generic.List<int>();

            // Each pass reads column 0 of the current row and then advances. With zero rows, both
            // loops are skipped and nothing is written.
            for (int i = 0; i < itemsCount; i++)
            {
                int fileID = rows.GetInteger(0);
                fileIDs.Add(fileID);

                _ = rows.NextRow();
            }

            IBackwardsStorageManager backwardsStorageManager = ServiceLocator.Current.GetService<IBackwardsStorageManager>();
            // A single protector instance is shared by every file in the second loop.
            CLIQSecInfoDatabaseProtector dbProtector = new CLIQSecInfoDatabaseProtector();

            for (int i = 0; i < itemsCount; i++)
            {
                int fileID = fileIDs[i];

                var document = backwardsStorageManager.GetDocumentInDatabase(fileID, connection);

                string PID = document.GetField(Constants.DatabaseTableColumns.CliqSecInfo.PID);
                byte[] PID2Store = dbProtector.Protect(PID);

                IDatabaseCommand command = connection.CreateCommand(Properties.Resources.FROMALT_SetCLIQSecureInfoPID);

                // The file ID is bound as the CliqSecInfo ID parameter, so it selects the row that
                // receives the protected PID.
                _ = command.AddParameter(Constants.DatabaseTableColumns.CliqSecInfo.ID, DatabaseParameterFieldType.Integer, fileID);
                _ = command.AddParameter(Constants.DatabaseTableColumns.CliqSecInfo.PID, DatabaseParameterFieldType.ByteArray, PID2Store);

                _ = command.Execute();
            }
        }
    }
}
