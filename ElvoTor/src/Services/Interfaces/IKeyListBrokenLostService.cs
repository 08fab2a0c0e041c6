/*
 * Declares the key list for the broken/lost flow. It builds a system's KeyListItemAdapter rows for
 * one ElectronicKey, opens and closes key group nodes, and switches the data mode of a base list
 * the caller passes in.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Keys;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeyListBrokenLostService
    {
        bool DataLoaded { get; }

        void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode);

        void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter);

        void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter);

        ObservableCollection<KeyListItemAdapter> GetKeyListForBrokenLostBySystem(int idSystem, ElectronicKey electronicKey);

        void Reset(int idSystem);
    }
}
