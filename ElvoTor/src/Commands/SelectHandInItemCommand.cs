/*
 * Handles the choice of a key in a hand-in selection. For each of three accepted key types it
 * sends a HandInKeySelectedMessage with the typed item and closes the selection view named for
 * that type. The command is always enabled. A null parameter, or one of any other type, does
 * nothing.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.HandIns;
using ElvoTor.Types.Login;

namespace ElvoTor.Commands
{
    public class SelectHandInItemCommand : CmdBase
    {
        public SelectHandInItemCommand()
        {
            _CanExecuteMethod = delegate
            {
                return true;
            };

            _ExecuteMethod = delegate (object cmdParam)
            {
                if (cmdParam is CKey)
                {
                    MessageManager.Send(new HandInKeySelectedMessage((CKey)cmdParam));
                    // A CKey closes a differently named view than the two adapter types, which
                    // share one view name.
                    ViewManager.CloseView("CKeyHandInNumbersTitle");
                }
                if (cmdParam is KeyListItemMechanicalKeyAdapter)
                {
                    MessageManager.Send(new HandInKeySelectedMessage((KeyListItemMechanicalKeyAdapter)cmdParam));
                    ViewManager.CloseView("HandInNumbersTitle");
                }
                if (cmdParam is KeyListItemElectronicKeyAdapter)
                {
                    MessageManager.Send(new HandInKeySelectedMessage((KeyListItemElectronicKeyAdapter)cmdParam));
                    ViewManager.CloseView("HandInNumbersTitle");
                }
            };
        }
    }
}
