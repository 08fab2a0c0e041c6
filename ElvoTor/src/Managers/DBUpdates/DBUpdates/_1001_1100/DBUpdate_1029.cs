/*
 * Rebuilds the DeviceConfigurationHash column of cylinders from list-size values held in each
 * cylinder's backwards-storage document. Execute first reads every ID from dbo.cylinders into a
 * list. Then, for each cylinder, it loads the document through the IBackwardsStorageManager
 * service and reads several integer lists from it. It matches each configured list-size ID against
 * the stored result IDs with ListOf_int_ContainsValue. For every match it packs the six size
 * values at that position into bytes with ListSizesUtils.GetBytes and writes them with a
 * parameterised UPDATE.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;
using System.Collections.Generic;
using System;
using ElvoTor.Managers.BackwardsStorage.DataModel;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Recover List Sizes fields for the cylinders
    /// </summary>
    [DBUpdateInformation(1029, "Recover List Sizes fields for the cylinders")]
    public class DBUpdate_1029 : DBUpdateBase
    {
        public DBUpdate_1029()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            //
            // Load the cylinders IDs
            //

            #region [SQL GetAllCylinderIDs]

            string SQLGetAllCylinderIDs = "SELECT ID FROM dbo.cylinders";

            #endregion

            // All IDs are collected first. The second loop works only from cylinderIDsList and the
            // same count, rows.
            IDatabaseRows databaseRows = connection.CreateQuery(SQLGetAllCylinderIDs).ExecuteQuery();

            int rows = databaseRows.CountRows();
            List<int> cylinderIDsList = new List<int>();

            for (int i = 0; i < rows; i++)
            {
                // Column 0 is ID, the only column selected. GetInteger reads the current row, and
                // NextRow advances the cursor for the next pass. The loop count comes from
                // CountRows.
                int cylinderID = databaseRows.GetInteger(0);

                cylinderIDsList.Add(cylinderID);

                bool nextRow = databaseRows.NextRow();
            }

            //
            // Enumerate each cylinder
            //

            BackwardsStorage.Interfaces.IBackwardsStorageManager backwardsStorage = ServiceLocator.Current.GetService<BackwardsStorage.Interfaces.IBackwardsStorageManager>();
            // One converter instance is shared by all cylinders.
            ElvoTor.Utils.ListSizes.ListSizesUtils utils = new ElvoTor.Utils.ListSizes.ListSizesUtils();
            
            for (int i = 0; i < rows; i++)
            {
                int cylinderID = cylinderIDsList[i];
                // The document is read through the same connection this update runs on.
                BackwardsStorageDocument deviceInformation = backwardsStorage.GetDocumentInDatabase(cylinderID, connection);
                // These six result lists are indexed together: the code uses one index k in every
                // list, so position k describes the list size whose ID is listSizesIDs[k].
                List<int> listSizesIDs = deviceInformation.GetItemsField<int>(BackwardsStorage.DeviceInformationFields.AdjustCylinderResultListSizeIDs);
                List<int> listSizesELLG = deviceInformation.GetItemsField<int>(BackwardsStorage.DeviceInformationFields.AdjustCylinderResultListSizeELLG);
                List<int> listSizesEMRP = deviceInformation.GetItemsField<int>(BackwardsStorage.DeviceInformationFields.AdjustCylinderResultListSizeEMRP);
                List<int> listSizesEMLP = deviceInformation.GetItemsField<int>(BackwardsStorage.DeviceInformationFields.AdjustCylinderResultListSizeEMLP);
                List<int> listSizesEMRW = deviceInformation.GetItemsField<int>(BackwardsStorage.DeviceInformationFields.AdjustCylinderResultListSizeEMRW);
                List<int> listSizesEMLW = deviceInformation.GetItemsField<int>(BackwardsStorage.DeviceInformationFields.AdjustCylinderResultListSizeEMLW);
                List<int> listSizesELRG = deviceInformation.GetItemsField<int>(BackwardsStorage.DeviceInformationFields.AdjustCylinderResultListSizeELRG);
                // The settings lists form a second indexed pair. Entry j holds a configured
                // list-size ID and the value later used as CID in the UPDATE.
                List<int> listSizesSettings = deviceInformation.GetItemsField<int>(BackwardsStorage.DeviceConfiguration.SettingsFields.EDCylinderListSizeIDs);
                List<int> listSizesSettingsIDSystem = deviceInformation.GetItemsField<int>(BackwardsStorage.DeviceConfiguration.EDCylinderListSizeSettingValueFields.IDSystem);

                // A cylinder whose document has no settings list is skipped entirely, and no
                // UPDATE runs for it.
                if (listSizesSettings == null)
                {
                    continue;
                }

                // len is fixed before the loop starts, so exactly the settings entries present at
                // that moment are walked.
                for (int j = 0, len = listSizesSettings.Count; j < len; j++)
                {
                    // Each entry is handled on its own. An exception, such as an index past the
                    // end of a shorter list or a null listSizesIDs, is caught and discarded,
                    // nothing is written for that entry, and the loop moves on.
                    try
                    {
                        int IDSystem = listSizesSettingsIDSystem[j];
                        byte[] listSizeBytes = null;

                        // A setting of 0 means no list size. listSizeBytes then stays null, so no
                        // UPDATE is issued.
                        if (listSizesSettings[j] != 0)
                        {
                            // Example: settings [0, 7] with listSizesIDs [3, 7]. Entry 0 is
                            // skipped because it is zero. Entry 1 finds 7 at index 1, so the six
                            // values at index 1 of each result list are packed.
                            int indexOfListSize = ListOf_int_ContainsValue(listSizesIDs, listSizesSettings[j]);

                            if (indexOfListSize != -1)
                            {
                                listSizeBytes = utils.GetBytes(listSizesELLG[indexOfListSize], listSizesEMRP[indexOfListSize], listSizesEMLP[indexOfListSize], listSizesEMRW[indexOfListSize], listSizesEMLW[indexOfListSize], listSizesELRG[indexOfListSize]);
                            }
                        }

                        // Only a matched list size produces bytes. An ID that is not found returns
                        // -1 and also leaves this null.
                        if (listSizeBytes != null)
                        {
                            #region [SQL UpdateCylinder]

                            string SQL = "UPDATE dbo.cylinders SET DeviceConfigurationHash = @DeviceConfigurationHash WHERE ID = @ID AND CID = @CID";

                            #endregion

                            // The row is matched on both ID and CID, and CID is taken from the
                            // settings entry's IDSystem value, so an entry that matches no row
                            // changes nothing. All values go in as typed parameters.
                            connection.CreateQuery(SQL).AddParameter("DeviceConfigurationHash", Database.Types.DatabaseParameterFieldType.ByteArray, listSizeBytes).AddParameter("ID", Database.Types.DatabaseParameterFieldType.Integer, cylinderID).AddParameter("CID", Database.Types.DatabaseParameterFieldType.Integer, IDSystem).Execute();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// A linear search that returns the index of the first element equal to valueSearched, or
        /// -1 when none matches. With duplicates, the earliest position wins: searching [5, 7, 7]
        /// for 7 gives 1. A null list throws, and Execute's catch for each entry absorbs it.
        /// </summary>
        private int ListOf_int_ContainsValue(List<int> list, int valueSearched)
        {
            for (int i = 0, len = list.Count; i < len; i++)
            {
                if (list[i] == valueSearched)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
