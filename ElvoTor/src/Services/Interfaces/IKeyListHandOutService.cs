/*
 * Declares the hand-out key list. It builds a system's KeyListItemAdapter rows with a force flag,
 * opens and closes key line and key group nodes, and switches the data mode of a caller-supplied
 * base list. KeySelected takes no arguments.
 */
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Keys;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeyListHandOutService
    {
        bool DataLoaded { get; }

        ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem, bool force);

        void OpenNode(KeyListItemKeyLineAdapter keyLineAdapter);

        void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter);

        void CloseNode(KeyListItemKeyLineAdapter keyLineAdapter);

        void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter);

        void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode);
        void KeySelected();
    }
}
