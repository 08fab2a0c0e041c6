/*
 * Declares the lockchart key list. It builds a system's rows under a cylinder-state filter, a
 * structure filter and a reset flag, and opens and closes key line and key group nodes. It edits
 * key lines, mechanical keys and other entities through their list adapters. The data mode set by
 * SetDataMode can be read back through KeyListDataMode, and GetKeyListForReport takes no arguments
 * at all.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeyListLockchartService
    {
        bool DataLoaded { get; }

        KeyListDataMode KeyListDataMode { get; }

        ObservableCollection<KeyListItemAdapter> GetKeyListForReport();

        ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem, SelectionKeyCylinderStates filterState, bool reset, SelectionStructure filterStructure);

        void OpenNode(KeyListItemKeyLineAdapter keyLineAdapter);

        void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter);

        void CloseNode(KeyListItemKeyLineAdapter keyLineAdapter);

        void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter);

        void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode);

        /// <summary>
        /// The scanned ElectronicKey goes in, and only a bool comes back to the caller.
        /// </summary>
        bool SearchScannedKey(ElectronicKey electronicKey);

        void CreateKeyLine(KeyListItemKeyLineAdapter keyLineAdapter);

        void DeleteKeyLine(KeyListItemKeyLineAdapter keyLineAdapter);

        /// <summary>
        /// The item type is passed apart from the adapter, so the caller states it.
        /// </summary>
        void UpdateEntity(KeyListItemAdapter adapter, KeyListItemType type);

        void CreateMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter);

        void DeleteMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter);

        /// <summary>
        /// Works on IDs rather than adapters: both the old and the new key line are given as ints.
        /// </summary>
        void UpdateMechanicalKeyFromKeyLine(int idOldKeyLine, int idNewKeyLine);

        void Reset(int idSystem, bool forceReload);
    }
}
