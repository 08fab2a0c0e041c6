/*
 * Declares key-group context menu and card display, plus a query that returns a key group's
 * cylinder accesses as an observable collection. Implementations are disposable.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel;
using ElvoTor.UIModel.CylinderAccesses;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Actions.Interfaces
{
    public interface IKeyGroupActions: IActionsBase, IDisposable
    {

        void ShowContextMenu();

        void ShowCard();

        ObservableCollection<CylinderAccessItem> GetCylinderAccesses(KeyGroup keyGroup);
    }
}
