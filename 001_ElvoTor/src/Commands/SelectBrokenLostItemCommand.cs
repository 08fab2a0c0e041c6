using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.DataModel.Lists.KeyList;

namespace ElvoTor.Commands
{
    /// <summary>
    /// Picks an electronic key from a key list row. Arguments of any other type, including null, do
    /// nothing and leave the view open.
    /// </summary>
    public class SelectBrokenLostItemCommand : CmdBase
    {
        #region Constructors
        public SelectBrokenLostItemCommand()
        {
            this._CanExecuteMethod = (arg) => { return true; };
            this._ExecuteMethod = (arg) =>
            {
                if (arg is KeyListItemElectronicKeyAdapter)
                {
                    // The parameter is added before the view closes, so it is already there when
                    // the view is gone.
                    ParameterManager.AddParameter(new SelectedBrokenLostKeyParameter(((KeyListItemElectronicKeyAdapter)arg).UnderlyingElectronicKey));
                    ViewManager.CloseView(1326672);
                }
            };
        }
        #endregion
    }
}
