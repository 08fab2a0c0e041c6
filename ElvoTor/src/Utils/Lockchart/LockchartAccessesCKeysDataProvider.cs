/*
 * Builds the access grid for the visible part of a lockchart whose keys are CKeys, and reports a
 * status of None for every requested header item. RequestAccesses maps the 1-based, inclusive
 * viewport bounds onto the key and cylinder lists, swapping their axes when the chart is flipped.
 * It fetches each key's Accesses once through the lazily resolved accesses service and reads one
 * access type per cylinder by that cylinder's AccessesIndex. The returned array is indexed
 * [column, row] relative to the viewport.
 */
using ElvoTor.Context;
using ElvoTor.CustomControls.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.LockchartAccesses;
using System.Collections.ObjectModel;

namespace ElvoTor.Utils.Lockchart
{
    public class LockchartAccessesCKeysDataProvider : ILockchartDataProvider
    {
        private IAccessesService accessesService;
        private LockchartAccessesUtils lockchartAccessesUtils;

        public LockchartAccessesCKeysDataProvider()
        {
        }

        /// <summary>
        /// Resolves the accesses service from the service locator on first use and keeps it in the
        /// field, so later calls reuse the same instance.
        /// </summary>
        private IAccessesService AccessesService
        {
            get
            {
                if (accessesService is null)
                {
                    accessesService = ServiceLocator.Current.GetService<IAccessesService>();
                }

                return accessesService;
            }
        }

        // This does not need to be checked because there are no status in ckey lockchart
        public DataModel.SubModel.Accesses.AccessTypes[,] RequestAccesses(ObservableCollection<object> horizontalItems, ObservableCollection<object> verticalItems, int fromColumn, int fromRow, int toColumn, int toRow, bool flipped)
        {
            int horizontalItemsViewPort = 0;
            int verticalItemsViewPort = 0;

            // Bounds are inclusive and 1-based, so columns 4..9 give a width of 6; rows are
            // counted the same way.
            horizontalItemsViewPort = toColumn - fromColumn + 1;
            verticalItemsViewPort = toRow - fromRow + 1;

            ObservableCollection<object> verticalKeys;
            ObservableCollection<object> horizontalCylinders;

            // Unflipped charts put keys on rows and cylinders on columns, and flipped charts swap
            // them, so the local names keep meaning keys and cylinders either way.
            if (!flipped)
            {
                verticalKeys = verticalItems;
                horizontalCylinders = horizontalItems;
            }
            else
            {
                verticalKeys = horizontalItems;
                horizontalCylinders = verticalItems;

                // When flipped, the row count drops by one if the last row lies past the final item.
                // For example, rows 10..12 of 11 items give 2 rows instead of 3.
                if (toRow > verticalItems.Count)
                {
                    verticalItemsViewPort--;
                }
            }

            // Element [0,0] is the cell at fromColumn, fromRow.
            DataModel.SubModel.Accesses.AccessTypes[,] viewPortAccessesGroup = new DataModel.SubModel.Accesses.AccessTypes[horizontalItemsViewPort, verticalItemsViewPort];

            if (!flipped)
            {
                for (int y = 0; y < verticalItemsViewPort; y++)
                {
                    // A row past the last key ends the loop early, so any remaining rows keep the
                    // default AccessTypes value.
                    int verticalKeyIndex = y + fromRow - 1;

                    if (verticalKeyIndex >= verticalKeys.Count)
                    {
                        break;
                    }

                    // Fetched once per key, outside the column loop, so one service call serves
                    // the whole row.
                    Accesses accesses = RetrieveAccesses(verticalKeys, verticalKeyIndex);

                    for (int x = 0; x < horizontalItemsViewPort; x++)
                    {
                        int horizontalItemsIndex = x + fromColumn - 1;
                        // AccessesIndex selects which entry of the key's Accesses belongs to this
                        // cylinder.
                        CylinderListItemAdapter cylinderListItemAdapter = (CylinderListItemAdapter)horizontalCylinders[horizontalItemsIndex];

                        viewPortAccessesGroup[x, y] = RetrieveCKeyAccessType(verticalKeys[verticalKeyIndex], accesses.GetAccess(cylinderListItemAdapter.AccessesIndex));
                    }
                }
            }
            else
            {
                for (int x = 0; x < horizontalItemsViewPort; x++)
                {
                    int horizontalItemsIndex = x + fromColumn - 1;

                    // In the flipped layout keys run along the columns, so the early stop compares
                    // the column index with the key count instead.
                    if (horizontalItemsIndex >= verticalKeys.Count)
                    {
                        break;
                    }

                    // One fetch per key column serves every row below it.
                    Accesses accesses = RetrieveAccesses(verticalKeys, horizontalItemsIndex);

                    for (int y = 0; y < verticalItemsViewPort; y++)
                    {
                        int verticalKeyIndex = y + fromRow - 1;
                        CylinderListItemAdapter cylinderListItemAdapter = (CylinderListItemAdapter)horizontalCylinders[verticalKeyIndex];

                        viewPortAccessesGroup[x, y] = RetrieveCKeyAccessType(verticalKeys[horizontalItemsIndex], accesses.GetAccess(cylinderListItemAdapter.AccessesIndex));
                    }
                }
            }

            return viewPortAccessesGroup;
        }

        public JobElementStatus[] RequestStatus(ObservableCollection<object> horizontalItems, ObservableCollection<object> verticalItems, int fromItem, int toItem, bool isVertical, bool flipped)
        {
            // Length is the inclusive span, so items 3..7 give 5 entries, each set to None
            // whatever the lists, axis or flip.
            JobElementStatus[] jobElementStatus = new JobElementStatus[toItem - fromItem + 1];

            int itemsCount = toItem - fromItem + 1;

            for (int i = 0; i < itemsCount; i++)
            {
                jobElementStatus[i] = JobElementStatus.None;
            }

            return jobElementStatus;
        }

        /// <summary>
        /// Casts the item at the index to CKey and asks the service for that key's accesses in the
        /// current system, using AccessesKeyType.CKey and the key's ID.
        /// </summary>
        private Accesses RetrieveAccesses(ObservableCollection<object> verticalKeys, int verticalKeyIndex)
        {
            CKey cKey = (CKey)verticalKeys[verticalKeyIndex];

            return AccessesService.GetAccessesByID(ProgramContext.Current.System.CurrentSystem.ID, AccessesKeyType.CKey, cKey.ID);
        }

        /// <summary>
        /// Returns the access type it is given, as read from the key's Accesses.
        /// </summary>
        private DataModel.SubModel.Accesses.AccessTypes RetrieveCKeyAccessType(object ckey, DataModel.SubModel.Accesses.AccessTypes accessType)
        {
            return accessType;
        }
    }
}
