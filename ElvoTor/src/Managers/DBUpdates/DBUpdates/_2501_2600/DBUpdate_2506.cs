/*
 * Fills ElectronicKeys.LOTMaxSize from values kept in BackwardsStorage documents. It first
 * collects the IDs of documents with DocumentVersion at most 3, then loads each one through
 * IBackwardsStorageManager. For A2B and ELS documents only, it reads five parallel lists of
 * PendingEvent fields. Each entry in those lists may yield a value, which is written to the
 * ElectronicKeys row that has this document's ID and the key version taken from the same entry.
 * GetIndexOfID provides the lookup between the lists.
 */
using System.Collections.Generic;
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.ListSizes;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2501_2600
{
    [DBUpdateInformation(2506, "Recover LOT Max Size for the electronic keys")]
    public class DBUpdate_2506 : DBUpdateBase
    {
        public DBUpdate_2506() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // Documents are handled from the highest DocumentVersion down. All IDs are collected
            // before any document is loaded on the same connection.
            IDatabaseRows rowsDocs = connection.CreateQuery(@"SELECT ID FROM BackwardsStorage WHERE DocumentVersion <= 3 ORDER BY DocumentVersion DESC").ExecuteQuery();
            int rowsCountDocs = rowsDocs.CountRows();
            List<int> docsIDs = new List<int>();

            for (int i = 0; i < rowsCountDocs; i++)
            {
                int id = rowsDocs.GetInteger(0);

                docsIDs.Add(id);
                rowsDocs.NextRow();
            }

            IBackwardsStorageManager backwardsStorageManager = ServiceLocator.Current.GetService<IBackwardsStorageManager>();
            ListSizesUtils listSizesUtils = new ListSizesUtils();

            for (int i = 0; i < rowsCountDocs; i++)
            {
                int backwardsDocID = docsIDs[i];
                BackwardsStorageDocument document = backwardsStorageManager.GetDocumentInDatabase(backwardsDocID, connection);

                if (document.DocumentType != BackwardsStorageDocumentType.A2B &&
                    document.DocumentType != BackwardsStorageDocumentType.ELS)
                {
                    continue;
                }

                // These lists are used as parallel arrays: index j refers to the same entry in
                // each of the fields named below.
                List<int> lastProcessEventReferenceIDs = document.LastGetItemsField<int>(nameof(PendingEvent.ProcessEventReferenceID));
                List<int> lastElectronicKeyIDs = document.LastGetItemsField<int>(nameof(PendingEvent.ElectronicKeyID));
                List<int> lastMechanicalKeyIDs = document.LastGetItemsField<int>(nameof(PendingEvent.MechanicalKeyID));
                List<int> lastCylinderIDs = document.LastGetItemsField<int>(nameof(PendingEvent.CylinderID));
                List<int> lastElvoTorSlotIDs = document.LastGetItemsField<int>(nameof(PendingEvent.ElvoTorSlotID));

                // The loop runs over the MechanicalKeyID list, and its value at j is used as the
                // key Version in the UPDATE.
                for (int j = 0, electronicKeysCount = lastMechanicalKeyIDs.Count; j < electronicKeysCount; j++)
                {
                    try
                    {
                        int electronicKeyID = lastMechanicalKeyIDs[j];
                        int fwSize = -1;
                        int id = lastCylinderIDs[j];
                        int index = -1;
                        // An ID of 0 is not looked up. When CylinderID is 0 or absent from the
                        // ProcessEventReferenceID list, the ElvoTorSlotID at the same index is
                        // tried instead. The ElectronicKeyID value at the matching index becomes
                        // the size. For example, ProcessEventReferenceIDs {7, 9}, ElectronicKeyIDs
                        // {64, 128}, MechanicalKeyIDs {3} and CylinderIDs {9} give index 1, size
                        // 128 and key Version 3.
                        if (id != 0)
                        {
                            index = GetIndexOfID(lastProcessEventReferenceIDs, id);
                            if (index != -1)
                            {
                                fwSize = lastElectronicKeyIDs[index];
                            }
                        }
                        if (index == -1)
                        {
                            id = lastElvoTorSlotIDs[j];
                            if (id != 0)
                            {
                                index = GetIndexOfID(lastProcessEventReferenceIDs, id);
                                if (index != -1)
                                {
                                    fwSize = lastElectronicKeyIDs[index];
                                }
                            }
                        }
                        // -1 means no size was found, and such entries write nothing; a looked-up
                        // size that is itself -1 is treated the same way.
                        if (fwSize == -1)
                        {
                            continue;
                        }
                        // The WHERE includes this document's ID, so keys with the same Version
                        // under other documents are not touched.
                        IDatabaseQuery updateQuery = connection.CreateQuery(@"UPDATE ElectronicKeys SET LOTMaxSize = @LOTMaxSize WHERE BackwardsStorageID = @BackwardsStorageID AND Version = @ElectronicKeyVersion");

                        updateQuery
                            .AddParameter("@LOTMaxSize", DatabaseParameterFieldType.Integer, fwSize)
                            .AddParameter("@BackwardsStorageID", DatabaseParameterFieldType.Integer, backwardsDocID)
                            .AddParameter("@ElectronicKeyVersion", DatabaseParameterFieldType.Integer, electronicKeyID);

                        int affectedRows = updateQuery.Execute();
                    }
                    catch (System.Exception)
                    {
                        // Any exception in one entry, for example a list shorter than the
                        // MechanicalKeyID list, skips only that entry and moves on to the next
                        // index.
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// A linear search that returns the first index holding id, so duplicates resolve to the
        /// earliest one. It returns -1 for an empty list or when there is no match.
        /// </summary>
        private int GetIndexOfID(List<int> list, int id)
        {
            for (int i = 0, count = list.Count; i < count; i++)
            {
                if (list[i] == id)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
