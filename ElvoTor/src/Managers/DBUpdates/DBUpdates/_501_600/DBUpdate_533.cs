/*
 * Fills the farListSizesA and farListSizesB columns from update 532 using backwards storage
 * documents. It first collects the IDs of all type 'C' rows in [cylinders].[CurrentProject]. For
 * each ID it loads that document through the IBackwardsStorageManager from the service locator and
 * reads parallel per-item field lists. When an item's referring cylinder or referring assembly is
 * found in the same document, that entry's six offsets are packed by ListSizesUtils and written
 * back with a parameterised UPDATE. FindIndex does the lookups, and a failure inside one item is
 * swallowed so the loop continues.
 */
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.ListSizes;
using System;
using System.Collections.Generic;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(533, "Recover List Sizes fields for the cylinders")]
    public class DBUpdate_533 : DBUpdateBase
    {
        public DBUpdate_533()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Only column 0, fnCylinderID, is selected. Rows with any other fcType, such as the
            // 'M' rows that update 534 creates, get no list sizes here.
            IDatabaseRows rows = connection
                .CreateQuery(@"Select [fnCylinderID] from [cylinders].[CurrentProject] where fcType = 'C'")
                .ExecuteQuery();
            // All IDs are copied into listCylinders first, so the row reader is no longer being
            // advanced while the same connection later runs the UPDATE statements.
            int count = rows.CountRows();
            List<int> listCylinders = new List<int>();
            for (int i = 0; i < count; i++)
            {
                // Each pass reads column 0 of the current row and then calls NextRow, so the
                // reader has to start positioned on the first row.
                int cylinderID = rows.GetInteger(0);
                listCylinders.Add(cylinderID);
                rows.NextRow();
            }
            // The manager is resolved once and reused for every cylinder. Each document is read
            // through the same connection this update runs on.
            IBackwardsStorageManager backwardsStorageManager = ServiceLocator.Current.GetService<IBackwardsStorageManager>();
            ListSizesUtils listSizesUtils = new ListSizesUtils();
            // The second loop reuses count, which equals listCylinders.Count because the first
            // loop added exactly one ID per row.
            for (int i = 0; i < count; i++)
            {
                int cylinderID = listCylinders[i];
                // This call and the field reads below sit outside the per-item try. An exception
                // here ends the whole update instead of skipping one cylinder.
                BackwardsStorageDocument document = backwardsStorageManager.GetDocumentInDatabase(cylinderID, connection);
                // The ten lists are parallel: index j in each describes the same item of the
                // document. GetBytes packs offsets 1 to 6 of whichever item a reference points to.
                List<int> listCylinderIDs = document.GetItemsField<int>("fnCylinderID");
                List<int> listOffset1s = document.GetItemsField<int>("fnOffset1");
                List<int> listOffset2s = document.GetItemsField<int>("fnOffset2");
                List<int> listOffset3s = document.GetItemsField<int>("fnOffset3");
                List<int> listOffset4s = document.GetItemsField<int>("fnOffset4");
                List<int> listOffset5s = document.GetItemsField<int>("fnOffset5");
                List<int> listOffset6s = document.GetItemsField<int>("fnOffset6");
                List<int> listAssemblies = document.GetItemsField<int>("fnTableAssembly");
                List<int> listReferringCylinderIDs = document.GetItemsField<int>("fnReferingToCylinderID");
                List<int> listReferringAssemblies = document.GetItemsField<int>("fnTableAssemblyReferring");

                // The item count comes from the assembly list, and every other list is indexed
                // with the same j. A shorter list throws ArgumentOutOfRangeException, which the
                // catch swallows for that item.
                int listLength = listAssemblies.Count;
                for (int j = 0; j < listLength; j++)
                {
                    try
                    {
                        int tableAssemblyID = listAssemblies[j];
                        byte[] listSizesA = null;
                        int referringCylinderID = listReferringCylinderIDs[j];
                        // A referring cylinder ID of 0 means no reference, and listSizesA stays
                        // null. Otherwise the offsets come from the item whose fnCylinderID equals
                        // the reference, not from item j itself.
                        if (referringCylinderID != 0)
                        {
                            int index = FindIndex(listCylinderIDs, referringCylinderID);
                            if (index != -1)
                            {
                                listSizesA = listSizesUtils.GetBytes(listOffset1s[index],
                                                                     listOffset2s[index],
                                                                     listOffset3s[index],
                                                                     listOffset4s[index],
                                                                     listOffset5s[index],
                                                                     listOffset6s[index]);
                            }
                        }
                        byte[] listSizesB = null;
                        int referringAssemblyID = listReferringAssemblies[j];
                        if (referringAssemblyID != 0)
                        {
                            // For list B, the referring assembly ID is looked up in the assembly
                            // list, so the offsets come from the item whose fnTableAssembly
                            // matches.
                            int index = FindIndex(listAssemblies, referringAssemblyID);
                            if (index != -1)
                            {
                                listSizesB = listSizesUtils.GetBytes(listOffset1s[index],
                                                                     listOffset2s[index],
                                                                     listOffset3s[index],
                                                                     listOffset4s[index],
                                                                     listOffset5s[index],
                                                                     listOffset6s[index]);
                            }
                        }
                        // With neither reference resolved there is nothing to write, so the item
                        // is skipped without a query.
                        if (listSizesA == null && listSizesB == null) 
                            continue;

                        // After the skip above, the three branches are mutually exclusive. Each
                        // branch updates only the columns it computed, so a stored value in the
                        // other column is left as it is.
                        if(listSizesA != null && listSizesB == null)
                        {
                            // The outer document's cylinderID is bound as fnSystemID and the
                            // item's table assembly ID as fnCylinderID, so the row changed is the
                            // one keyed by that pair.
                            int result = connection
                                .CreateQuery("Update [cylinders].[CurrentProject] set [farListSizesA] = @farListSizesA where fnSystemID = @fnSystemID and fnCylinderID = @fnCylinderID")
                                .AddParameter("farListSizesA", DatabaseParameterFieldType.ByteArray, listSizesA)
                                .AddParameter("fnSystemID", DatabaseParameterFieldType.Integer, cylinderID)
                                .AddParameter("fnCylinderID", DatabaseParameterFieldType.Integer, tableAssemblyID)
                                .Execute();
                        }
                        if (listSizesA == null && listSizesB != null)
                        {
                            int result = connection
                                .CreateQuery("Update [cylinders].[CurrentProject] set [farListSizesB] = @farListSizesB where fnSystemID = @fnSystemID and fnCylinderID = @fnCylinderID")
                                .AddParameter("farListSizesB", DatabaseParameterFieldType.ByteArray, listSizesB)
                                .AddParameter("fnSystemID", DatabaseParameterFieldType.Integer, cylinderID)
                                .AddParameter("fnCylinderID", DatabaseParameterFieldType.Integer, tableAssemblyID)
                                .Execute();
                        }
                        // Example: with listAssemblies [5, 6] and listCylinderIDs [10, 20], item 0
                        // referring to cylinder 20 and assembly 6 resolves both lookups to index
                        // 1. It takes both arrays from index 1's offsets and runs this combined
                        // UPDATE.
                        if (listSizesA != null && listSizesB != null)
                        {
                            
                            int result = connection
                                .CreateQuery("Update [cylinders].[CurrentProject] set [farListSizesA] = @farListSizesA, [farListSizesB] = @farListSizesB where fnSystemID = @fnSystemID and fnCylinderID = @fnCylinderID")
                                .AddParameter("farListSizesA", DatabaseParameterFieldType.ByteArray, listSizesA)
                                .AddParameter("farListSizesB", DatabaseParameterFieldType.ByteArray, listSizesB)
                                .AddParameter("fnSystemID", DatabaseParameterFieldType.Integer, cylinderID)
                                .AddParameter("fnCylinderID", DatabaseParameterFieldType.Integer, tableAssemblyID)
                                .Execute();
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Linear search that returns the index of the first element equal to item, or -1 when
        /// nothing matches or the list is empty. Example: [4, 7, 7] searched for 7 gives 1.
        /// </summary>
        private int FindIndex(List<int> listItems, int item)
        {
            int count = listItems.Count;
            for( int i = 0; i < count; i ++) 
            {
                if(listItems[i] == item) 
                    return i;
            }
            // Both callers test for -1 before indexing the offset lists, so an unresolved
            // reference leaves its array null.
            return -1;
        }
	}
}
