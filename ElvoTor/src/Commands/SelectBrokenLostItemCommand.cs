/*
 * Handles a pick from an electronic key list. It stores a SelectedBrokenLostKeyParameter with the
 * chosen key in the parameter manager, then closes the picker view.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.DataModel.Lists.KeyList;

namespace ElvoTor.Commands
{
    public class SelectBrokenLostItemCommand : CmdBase
    {
        #region Constructors
        public SelectBrokenLostItemCommand()
        {
            this._CanExecuteMethod = (arg) => { return true; };
            this._ExecuteMethod = (arg) =>
            {
                // Any other argument, including null, does nothing and leaves the view open.
                if (arg is KeyListItemElectronicKeyAdapter)
                {
                    // The adapter is unwrapped, so the parameter holds the underlying electronic
                    // key rather than the list item. It is added before the view closes.
                    ParameterManager.AddParameter(new SelectedBrokenLostKeyParameter(((KeyListItemElectronicKeyAdapter)arg).UnderlyingElectronicKey));
                    ViewManager.CloseView(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1326672));
                }
            };
        }
        #endregion
    }
}
