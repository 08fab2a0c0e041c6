/*
 * Declares the general key list. It builds a system's KeyListItemAdapter rows under state and
 * structure filters and a reset flag, opens and closes key line and key group nodes, and switches
 * data mode. It also creates and deletes key lines and mechanical keys, deletes electronic keys
 * through their adapters, and offers list-level calls to replace the items, update one element or
 * reset the list.
 */
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeyListService
    {
        bool DataLoaded { get; }

        ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem, SelectionKeyCylinderStates selectedFilterStates, bool reset, SelectionStructure selectedFilterStructure);

        void OpenNode(KeyListItemKeyLineAdapter keyLineAdapter);

        void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter);

        void CloseNode(KeyListItemKeyLineAdapter keyLineAdapter);

        void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter);

        void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode);

        ObservableCollection<KeyListItemAdapter> GetKeyListFilterForReport();

        void CreateKeyLine(KeyListItemKeyLineAdapter keyLineAdapter);

        void CreateMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter);

        void DeleteKeyLine(KeyListItemKeyLineAdapter keyLineAdapter);

        void DeleteMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter);

        void DeleteElectronicKey(KeyListItemElectronicKeyAdapter electronicKeyAdapter);

        void UpdateMechanicalKeyFromKeyLine(int idOldKeyLine, int idNewKeyLine);

        void Reset(int idSystem, bool forceReload);

        /// <summary>
        /// Takes a plain object, so the element's type is not fixed by this signature.
        /// </summary>
        void UpdateElement(object element);

        void SetItems(ObservableCollection<KeyListItemAdapter> keyListItems);

        /// <summary>
        /// Unlike Reset, this call takes neither a system ID nor a reload flag.
        /// </summary>
        void ResetList();
    }
}
