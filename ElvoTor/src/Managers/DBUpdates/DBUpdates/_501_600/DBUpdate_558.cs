/*
 * Database update 558 fills the IDExternal value of crypto keys from documents in backwards
 * storage. It first copies every file ID returned by ALT_BackupStorageFileNamesBySystem into a
 * list and closes that row set, then loads each file's document. For every C-Key item in a
 * document, it looks up the random modifier row that matches the file and the item's hard-lock and
 * mech-lock values. When one is found, it writes the item's ID as IDExternal through
 * FROMALT_SetCryptoKeyIDExternalByFile, keyed by the file and that modifier.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using System.Collections.Generic;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.Database.Types;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(558, "Recover the C-Key PID for IDExternal from the Backwards Storage")]
    public class DBUpdate_558 : DBUpdateBase
    {
        public DBUpdate_558() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            IDatabaseRows rows = connection.CreateQuery(Properties.Resources.ALT_BackupStorageFileNamesBySystem).ExecuteQuery();
            int itemsCount = rows.CountRows();
            List<int> fileIDs = new List<int>();

            for (int i = 0; i < itemsCount; i++)
            {
                int fileID = rows.GetInteger(0);
                fileIDs.Add(fileID);

                _ = rows.NextRow();
            }

            // The row set is closed once every ID has been copied into fileIDs, and later steps
            // use only the list.
            rows.Close();

            IBackwardsStorageManager backwardsStorageManager = ServiceLocator.Current.GetService<IBackwardsStorageManager>();

            for (int i = 0; i < itemsCount; i++)
            {
                int fileID = fileIDs[i];

                var document = backwardsStorageManager.GetDocumentInDatabase(fileID, connection);

                // The three lists are read in parallel by index j: item j of IDCKeys pairs with
                // item j of IDPHL and IDPML, and only the count of IDCKeys bounds the loop.
                List<string> IDCKeys = document.GetItemsField(Constants.DatabaseTableColumns.CryptoKeys.ID);
                List<string> IDPHL = document.GetItemsField(Constants.DatabaseTableColumns.RandomModifiers.IDPossibleHardLock);
                List<string> IDPML = document.GetItemsField(Constants.DatabaseTableColumns.RandomModifiers.IDPossibleMechLock);

                int itemsCK = IDCKeys.Count;

                for (int j = 0; j < itemsCK; j++)
                {
                    IDatabaseQuery query = connection.CreateQuery(Properties.Resources.FROMALT_GetRandomModifierIDByFileAndHLAndML);

                    _ = query.AddParameter(Constants.DatabaseTableColumns.RandomModifiers.IDBackupStorageFileName, DatabaseParameterFieldType.Integer, fileID);
                    // int.Parse throws FormatException on non-numeric text, and since nothing
                    // catches it here, that ends the update.
                    _ = query.AddParameter(Constants.DatabaseTableColumns.RandomModifiers.IDLockTypeHardLock, DatabaseParameterFieldType.Integer, int.Parse(IDPHL[j]));
                    _ = query.AddParameter(Constants.DatabaseTableColumns.RandomModifiers.IDLockTypeMechLock, DatabaseParameterFieldType.Integer, int.Parse(IDPML[j]));

                    IDatabaseRows ckeyRows = query.ExecuteQuery();

                    // The value -1 marks that no match was found. Only column 0 of the first row
                    // is used when the lookup returns several rows, and zero rows keeps -1, so
                    // item j is skipped.
                    int IDRM = -1;

                    if (ckeyRows.CountRows() > 0)
                    {
                        IDRM = ckeyRows.GetInteger(0);
                    }

                    ckeyRows.Close();

                    if (IDRM != -1)
                    {
                        IDatabaseQuery updateQuery = connection.CreateQuery(Properties.Resources.FROMALT_SetCryptoKeyIDExternalByFile);

                        _ = updateQuery.AddParameter(Constants.DatabaseTableColumns.CryptoKeys.IDBackupStorageFileName, DatabaseParameterFieldType.Integer, fileID);
                        _ = updateQuery.AddParameter(Constants.DatabaseTableColumns.CryptoKeys.IDRandomModifier, DatabaseParameterFieldType.Integer, IDRM);
                        _ = updateQuery.AddParameter(Constants.DatabaseTableColumns.CryptoKeys.IDExternal, DatabaseParameterFieldType.Integer, int.Parse(IDCKeys[j]));

                        _ = updateQuery.Execute();
                    }
                }
            }
        }
    }
}
