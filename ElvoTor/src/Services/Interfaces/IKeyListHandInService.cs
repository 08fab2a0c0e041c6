/*
 * Declares the hand-in key list. It builds KeyListItemAdapter rows for a whole system, or for one
 * person and a set of keys, opens and closes key line and key group nodes, and switches data mode.
 * KeySelected takes no arguments.
 */
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Keys;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeyListHandInService
    {
        bool DataLoaded { get; }

        ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem);
        /// <summary>
        /// The keys are a List&lt;object&gt;, so this signature leaves their element type open.
        /// </summary>
        ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem, int idPerson, List<object> keys);
        void OpenNode(KeyListItemKeyLineAdapter keyLineAdapter);
        void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter);
        void CloseNode(KeyListItemKeyLineAdapter keyLineAdapter);
        void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter);

        void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode);
        void KeySelected();
    }
}
