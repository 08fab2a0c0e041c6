/*
 * Backs the context menu for a key line entry in a key list. DeferredConstructor builds the
 * close-view parameters and the show-card command. It then takes the line adapter from the pending
 * ShowContextMenuParameter, keeps its underlying KeyLine and shows the close button.
 */
using ElvoTor.Commands;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
namespace ElvoTor.ViewModels.Views.Keys
{
    public class ViewModelContextMenuKeyLine : ViewModelBase
    {
        private KeyLine _KeyLine;
        private System.Windows.Input.ICommand _ShowCardCommand;

        public ViewModelContextMenuKeyLine()
        {
        }

        public KeyLine KeyLine { get => _KeyLine; set => _KeyLine = value; }

        /// <summary>
        /// Commands are built before the view model here, which works because SetupCommands uses
        /// only ViewID and never the KeyLine.
        /// </summary>
        public override void DeferredConstructor()
        {
            SetupCommands();
            SetupViewModel();
            SetViewHeader();
        }

        public override void Dispose() { }

        public System.Windows.Input.ICommand ShowCardCommand { get => _ShowCardCommand; set => _ShowCardCommand = value; }

        #region Properties

        private KeyListItemKeyLineAdapter _KeyListItemKeyLineAdapter;

        #endregion

        public KeyListItemKeyLineAdapter KeyListItemKeyLineAdapter { get => _KeyListItemKeyLineAdapter; set => _KeyListItemKeyLineAdapter = value; }

        private void SetupCommands()
        {
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            this.ShowCardCommand = new ShowCardCommand();
        }

        private void SetupViewModel()
        {
            ShowContextMenuParameter parameterObject = ParameterManager.GetParameter<ShowContextMenuParameter>();
            // The direct cast throws InvalidCastException when Element holds anything other than a
            // KeyListItemKeyLineAdapter.
            KeyListItemKeyLineAdapter = (KeyListItemKeyLineAdapter)parameterObject.Element;
            KeyLine = KeyListItemKeyLineAdapter.UnderlyingKeyLine;
        }

        private void SetViewHeader()
        {
            CloseVisible = true;
        }
    }
}
