using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Parameters.KeyBrokenLost;

namespace ElvoTor.Commands
{
    /// <summary>
    /// Picks a keys-in-possession row to mark as lost. The whole adapter is passed on, not an
    /// unwrapped key.
    /// </summary>
    public class SelectKeyToMarkAsLostCommand : CmdBase
    {
        #region Constructors
        public SelectKeyToMarkAsLostCommand()
        {
            this._CanExecuteMethod = (arg) => { return true; };
            this._ExecuteMethod = (arg) =>
            {
                if (arg is KeysInPossessionListItemAdapter)
                {
                    // The parameter is added before the view closes.
                    ParameterManager.AddParameter(new SelectedKeyToMarkAsLostParameter((KeysInPossessionListItemAdapter)arg));
                    ViewManager.CloseView(84020);
                }
            };
        }
        #endregion
    }
}
