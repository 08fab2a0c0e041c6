/*
 * Builds the lockchart grid data. For a 1-based, inclusive selection rectangle, it looks up the
 * stored accesses of each key-list item and reads that item's access at each cylinder's
 * AccessesIndex. It also reports job statuses for a range of cylinders or electronic keys. The
 * flipped flag swaps which of the horizontal and vertical collections holds the key-list items,
 * while the result array stays indexed [column, row] in screen order. Mechanical keys have any ON
 * side turned into Disabled before the value is returned.
 */
using ElvoTor.Context;
using ElvoTor.CustomControls.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Logs.Interfaces;

using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.Base;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.LockchartAccesses;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Utils.Lockchart
{
    public class LockchartAccessesDataProvider : ILockchartDataProvider
    {
        private IAccessesService _accessesService;
        /// <summary>
        /// Resolved from the service locator on first read and then cached, so the lookup happens
        /// at most once per provider instance.
        /// </summary>
        private IAccessesService AccessesService
        {
            get
            {
                if (_accessesService == null)
                {
                    _accessesService = ServiceLocator.Current.GetService<IAccessesService>();
                }
                return _accessesService;
            }
        }

        private LockchartAccessesUtils _lockchartAccessesUtils;
        /// <summary>
        /// Created on first read and reused; it maps key-list item types and IDs to the accesses
        /// key types and IDs used for lookups.
        /// </summary>
        private LockchartAccessesUtils LockchartAccessesUtils
        {
            get
            {
                if (_lockchartAccessesUtils == null)
                {
                    _lockchartAccessesUtils = new LockchartAccessesUtils();
                }
                return _lockchartAccessesUtils;
            }
        }

        public LockchartAccessesDataProvider()
        {

        }

        /// <summary>
        /// Richiesta degli accessi.
        /// </summary>
        /// <param name="horizontalItems">Elementi in orizzontale.</param>
        /// <param name="verticalItems">Elementi in verticale.</param>
        /// <param name="fromColumn">Colonna di partenza del rettangolo di selezione.</param>
        /// <param name="fromRow">Riga di partenza del rettangolo di selezione.</param>
        /// <param name="toColumn">Colonna di fine del rettangolo di selezione.</param>
        /// <param name="toRow">Riga di fine del rettangolo di selezione.</param>
        /// <returns>Array in 2 dimensioni di AccessTypes</returns>
        public AccessTypes[,] RequestAccesses(ObservableCollection<object> horizontalItems, ObservableCollection<object> verticalItems,
            int fromColumn, int fromRow, int toColumn, int toRow, bool flipped)
        {
            // Bounds are inclusive and 1-based, so fromColumn 3 and toColumn 5 give three columns,
            // read from collection indexes 2, 3 and 4.
            int numberOfColumns = toColumn - fromColumn + 1;
            int numberOfRows = toRow - fromRow + 1;

            ObservableCollection<object> mainItems = new ObservableCollection<object>();
            ObservableCollection<object> secondaryItems = new ObservableCollection<object>();

            int currentRow = 0;

            try
            {

                // When not flipped, the key-list items run down the vertical axis and the
                // cylinders run across; flipped swaps them. The later casts rely on the main
                // collection holding KeyListItemAdapter items and the secondary one holding
                // CylinderListItemAdapter items.
                if (flipped)
                {
                    mainItems = horizontalItems;
                    secondaryItems = verticalItems;
                }
                else
                {
                    mainItems = verticalItems;
                    secondaryItems = horizontalItems;
                }

                // Indexed [column, row] relative to the selection, so cell [0,0] is the top-left
                // selected cell whichever axis holds the keys.
                AccessTypes[,] accesses = new AccessTypes[numberOfColumns, numberOfRows];

                if (!flipped)
                {
                    // Ciclo per riga
                    for (int row = 0; row < numberOfRows; row++)
                    {
                        // Converts the 1-based selection row to a 0-based index into the key-list
                        // items.
                        currentRow = row + fromRow - 1;

                        // A selection reaching past the last key stops the loop, and the remaining
                        // rows keep their default values.
                        if (currentRow >= mainItems.Count) break;

                        // Looked up once per key row and reused for every column of that row.
                        Accesses currentAccesses = GetAccessesOfMainElement(mainItems, currentRow);

                        // Ciclo per colonna
                        for (int column = 0; column < numberOfColumns; column++)
                        {
                            int currentColumn = column + fromColumn - 1;

                            CylinderListItemAdapter secondaryElement = (CylinderListItemAdapter)secondaryItems[currentColumn];
                            // Cells whose lookup returns null are left at the array default.
                            if (currentAccesses.GetAccess(secondaryElement.AccessesIndex) != null)
                            {
                                accesses[column, row] = CompleteAccessesForMechanicalKeysLines(mainItems[currentRow],
                                    currentAccesses.GetAccess(secondaryElement.AccessesIndex));
                            }
                        }
                    }
                }
                else
                {
                    // Ciclo per riga
                    for (int column = 0; column < numberOfColumns; column++)
                    {
                        // In the flipped layout each selection column is a key, so the column
                        // index picks the key and the row index picks the cylinder, while the
                        // result is still stored as [column, row].
                        currentRow = column + fromColumn - 1;

                        if (currentRow >= mainItems.Count) break;

                        Accesses currentAccesses = GetAccessesOfMainElement(mainItems, currentRow);

                        // Ciclo per colonna
                        for (int row = 0; row < numberOfRows; row++)
                        {
                            // For example, fromRow 4 with row 0 reads the cylinder at index 3.
                            int currentColumn = row + fromRow - 1;

                            CylinderListItemAdapter secondaryElement = (CylinderListItemAdapter)secondaryItems[currentColumn];

                            accesses[column, row] = CompleteAccessesForMechanicalKeysLines(mainItems[currentRow],
                                currentAccesses.GetAccess(secondaryElement.AccessesIndex));
                        }
                    }
                }

                return accesses;
            }
            catch (Exception ex)
            {

                // Before rethrowing, every main item is checked for a stored accesses record using
                // the item's own IDSystem and raw ID. Each item without a record is logged so the
                // failing element can be identified, and the casts here assume the main items are
                // key-list items.
                for (int i = 0; i < mainItems.Count; i++)
                {
                    KeyListItemAdapter keyListElement = (KeyListItemAdapter)mainItems[i];
                    Accesses currentaccesses = AccessesService.GetAccessesByID(keyListElement.IDSystem,
                        LockchartAccessesUtils.KeyListItemTypeToAccessesKeyType(keyListElement.ID.ItemType), keyListElement.ID.ID);
                    if (currentaccesses == null)
                    {
                        ServiceLocator.Current.GetService<ILogManager>().LogError("GetData Failed, no access defined for element: " + keyListElement.ID.ID.ToString() + ". Unable to view and set accesses. Try to remove this element and all elements after it in the queue.");

                    }
                }

                // The caught exception is then logged and passed on to the caller.
                ServiceLocator.Current.GetService<ILogManager>().LogException(ex);

                throw ex;
            }

            
        }

        /// <summary>
        /// Fetches the stored accesses of the key-list item at a 0-based index for the system in
        /// the current program context, with item type and ID converted to their accesses
        /// counterparts by LockchartAccessesUtils.
        /// </summary>
        private Accesses GetAccessesOfMainElement(ObservableCollection<object> mainItems, int row)
        {
            KeyListItemAdapter keyListElement = (KeyListItemAdapter)mainItems[row];

            Accesses accesses = AccessesService.GetAccessesByID(ProgramContext.Current.System.CurrentSystem.ID,
                LockchartAccessesUtils.KeyListItemTypeToAccessesKeyType(keyListElement.ID.ItemType),
                LockchartAccessesUtils.KeyListItemIDToAccessesKeyID(keyListElement));


            return accesses;
        }

        /// <summary>
        /// Only items whose type is MechanicalKey are altered; every other item returns the access
        /// unchanged.
        /// </summary>
        private AccessTypes CompleteAccessesForMechanicalKeysLines(object mainElement, AccessTypes at)
        {
            if(((KeyListItemAdapter)mainElement).ID.ItemType == KeyListItemType.MechanicalKey)
            {
                return TransitionAccessesFromMechanicalKeyLineToMcharicalKey(at);
            }

            return at;
        }

        /// <summary>
        /// Replaces ON with Disabled on each side and leaves every other value as is; for example,
        /// (ON, OFF_ON) becomes (Disabled, OFF_ON).
        /// </summary>
        private AccessTypes TransitionAccessesFromMechanicalKeyLineToMcharicalKey(AccessTypes at)
        {
            AccessType A = at.A;
            AccessType B = at.B;

            if (at.A == AccessType.ON) A = AccessType.Disabled;
            if (at.B == AccessType.ON) B = AccessType.Disabled;

            return AccessTypes.Get(A, B);
        }

        /// <summary>
        /// Richiede lo stato dei job dei cilindri.
        /// </summary>
        public JobElementStatus[] RequestStatus(ObservableCollection<object> horizontalItems, ObservableCollection<object> verticalItems, int fromItem, int toItem, bool isVertical, bool flipped)
        {

            // Decides whether the selected items are cylinders: the non-vertical axis holds
            // cylinders by default, and flipped inverts that. For example, isVertical true and
            // flipped false gives false, so the vertical items are read as electronic keys.
            bool onVerticalCylinders = true;

            if(isVertical)
            {
                onVerticalCylinders = false;
            }

            if(flipped)
            {
                onVerticalCylinders = !onVerticalCylinders;
            }

            // fromItem and toItem are 1-based and inclusive, and item i goes to slot i - fromItem,
            // so items 5 to 7 fill slots 0 to 2 from collection indexes 4 to 6.
            JobElementStatus[] statuses = new JobElementStatus[toItem - fromItem + 1];

            ObservableCollection<object> mainItems = null;

            // The axis requested by isVertical is the collection read, whatever the value of
            // flipped.
            if(isVertical)
            {
                mainItems = verticalItems;
            }
            else
            {
                mainItems = horizontalItems;
            }

            if (onVerticalCylinders)
            {
                // Cilindri verticali sono i cilindri
                for (int i = fromItem; i <= toItem; i++)
                {
                    // Single and grouped cylinder adapters each expose their own status, and items
                    // of any other type leave the slot at the enum default.
                    if(mainItems[i - 1] is CylinderListItemCylinderAdapter)
                    {
                        CylinderListItemCylinderAdapter cylinder = (CylinderListItemCylinderAdapter)mainItems[i - 1];
                        statuses[i - fromItem] = cylinder.UnderlyingCylinder.JobElementStatus;
                    }

                    if (mainItems[i - 1] is CylinderListItemCylinderGroupedAdapter)
                    {
                        CylinderListItemCylinderGroupedAdapter cylinderGroup = (CylinderListItemCylinderGroupedAdapter)mainItems[i - 1];
                        statuses[i - fromItem] = cylinderGroup.UnderlyingCylinder.JobElementStatus;
                    }
                }
            }
            else
            {
                // Linee verticalI sono le linee
                for (int i = fromItem; i <= toItem; i++)
                {
                    // Only electronic keys supply a job status here; any other item leaves the
                    // slot at its default.
                    if (mainItems[i - 1] is KeyListItemElectronicKeyAdapter)
                    {
                        KeyListItemElectronicKeyAdapter cylinder = (KeyListItemElectronicKeyAdapter)mainItems[i - 1];
                        statuses[i - fromItem] = cylinder.UnderlyingElectronicKey.JobElementStatus;
                    }
                }
            }

            

            return statuses;
        }
    }
}
