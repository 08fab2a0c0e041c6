/*
 * Recovers LOALMaxSize, from each lock's backwards-compatibility document, for locks whose column
 * is still NULL. For every LOALMaxSize entry it takes the entry's LOALPosition, or LOALPositionB
 * when the first does not resolve, and finds that slot in AdjustByListOfSlotNumbers through
 * GetMatchingIndex. The value at the same index of TrimByListOfTrimValues becomes the new size.
 * Entries that resolve to nothing are skipped, and an exception inside one entry is caught so the
 * loop moves on to the next.
 */
using System;
using System.Collections.Generic;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.ListSizes;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(718, "Recover LOAL Max Size for the electronic keys")]
    public class DBUpdate_718 : DBUpdateBase
    {
        public DBUpdate_718()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Only locks with a NULL LOALMaxSize are read, so locks that already have a size are
            // left alone.
            var lockRows = connection.CreateQuery("SELECT [ID] FROM" +
                " [locks].[locks] WHERE [LOALMaxSize] is null").ExecuteQuery();

            var numberOfRowsAffected = lockRows.CountRows();

            var listOfLockIDs = new List<int>();

            // GetInteger(0) reads the current row before NextRow advances, and the loop runs
            // CountRows times.
            for (var row = 0; row < numberOfRowsAffected; ++row)
            {
                var lockID = lockRows.GetInteger(0);
                listOfLockIDs.Add(lockID);
                var moveNext = lockRows.NextRow();
            }

            var backwardsManager =
                            ServiceLocator.Current.GetService<IBackwardsStorageManager>();

            var listHelper = new ListSizesUtils();
            
            for (var row = 0; row < numberOfRowsAffected; ++row)
            {
                var lockID = listOfLockIDs[row];

                var document = backwardsManager.GetDocumentInDatabase(lockID, connection);

                var adjustByListOfSlotNumbers = document.GetItemsField<Int32>("AdjustByListOfSlotNumbers");
                var trimByListOfTrimValues = document.GetItemsField<Int32>("TrimByListOfTrimValues");

                var sizeField = document.GetItemsField<Int32>("LOALMaxSize");
                var getTrimField = document.GetItemsField<Int32>("LOALPosition");
                var getTrimFieldB = document.GetItemsField<Int32>("LOALPositionB");

                // A lock can have several LOALMaxSize entries, and each resolved entry sends its
                // own UPDATE of the same row.
                for (int count1 = sizeField.Count, i = 0; i < count1; ++i)
                {
                    try
                    {
                        var currentLOALSize = sizeField[i];
                        var newSize = -1;

                        var protTrim = getTrimField[i];
                        int matchingIndex = -1;

                        // A position of 0 means no slot and is never looked up. Example:
                        // LOALPosition[i] 7, AdjustByListOfSlotNumbers [3, 7] and
                        // TrimByListOfTrimValues [100, 200] give index 1 and newSize 200.
                        if (protTrim != 0)
                        {
                            // Try to resolve it
                            matchingIndex = GetMatchingIndex(adjustByListOfSlotNumbers, protTrim);

                            if (matchingIndex != -1)
                            {
                                newSize = trimByListOfTrimValues[matchingIndex];
                            }
                        }

                        // LOALPositionB is tried only when the first position is 0 or is not in
                        // the slot list.
                        if (matchingIndex == -1)
                        {
                            protTrim = getTrimFieldB[i];

                            if (protTrim != 0)
                            {
                                // Try to resolve it
                                matchingIndex = GetMatchingIndex(adjustByListOfSlotNumbers, protTrim);

                                if (matchingIndex != -1)
                                {
                                    newSize = trimByListOfTrimValues[matchingIndex];
                                }
                            }
                        }

                        // -1 means no position resolved, so no UPDATE is sent.
                        if (newSize == -1)
                        {
                            continue;
                        }

                        // The row changes only where the stored size is still NULL or equals the
                        // document's old value.
                        var query = connection.CreateQuery("UPDATE [locks].[locks] SET" +
                            " [LOALMaxSize] = @NewValue" +
                            " WHERE [ID] = @ID AND ([LOALMaxSize] is null OR [LOALMaxSize] = @OldValue) ");

                        var commandAddParameter = query.AddParameter("NewValue", DatabaseParameterFieldType.Integer,
                            newSize);

                        var deviceIDParameter = query.AddParameter("ID", DatabaseParameterFieldType.Integer,
                            lockID);

                        var oldValueParamater = query.AddParameter("OldValue", DatabaseParameterFieldType.Integer,
                            currentLOALSize);

                        // Once one entry has set the row to its newSize, a later entry of the same
                        // lock changes the row again only if its document value equals that
                        // newSize.
                        var numberOfRowsAffect1ed = query.Execute();

                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Scans the list in order and returns the first index that holds value, or -1 when the
        /// value is absent or the list is empty. A null list throws.
        /// </summary>
        int GetMatchingIndex(List<Int32> initial, Int32 value)
        {
            for (int count = initial.Count, i = 0; i < count; ++i)
            {
                if (initial[i] == value)
                {
                    return i;
                }
            }
            return -1;
        }


    }
}
