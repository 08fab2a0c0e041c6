/*
 * Declares key-line context menu and card display, creation from a KeyLine, and deletion through a
 * key-list adapter item. Implementations are disposable.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using System;

namespace ElvoTor.Actions.Interfaces
{
    public interface IKeyLineActions :IActionsBase, IDisposable
    {
        void ShowContextMenu();

        void ShowCard();

        void CreateKeyLine(KeyLine keyLine);

        void DeleteKeyLine(KeyListItemKeyLineAdapter keyLine);

    }
}
