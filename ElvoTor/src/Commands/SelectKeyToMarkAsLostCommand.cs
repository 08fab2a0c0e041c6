/*
 * Handles a pick from a keys-in-possession list. It stores a SelectedKeyToMarkAsLostParameter
 * wrapping the chosen item, then closes the picker view.
 */
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Parameters.KeyBrokenLost;

namespace ElvoTor.Commands
{
    public class SelectKeyToMarkAsLostCommand : CmdBase
    {
        #region Constructors
        public SelectKeyToMarkAsLostCommand()
        {
            this._CanExecuteMethod = (arg) => { return true; };
            this._ExecuteMethod = (arg) =>
            {
                // Only KeysInPossessionListItemAdapter values are handled. Null or any other type
                // leaves the view open.
                if (arg is KeysInPossessionListItemAdapter)
                {
                    // Unlike the broken/lost electronic key command, the list item adapter itself
                    // is passed, not an underlying key.
                    ParameterManager.AddParameter(new SelectedKeyToMarkAsLostParameter((KeysInPossessionListItemAdapter)arg));
                    ViewManager.CloseView(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(84020));
                }
            };
        }
        #endregion
    }
}
