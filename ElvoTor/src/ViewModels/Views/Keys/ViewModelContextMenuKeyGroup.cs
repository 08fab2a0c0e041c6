/*
 * Backs the context menu for a key group entry in a key list. DeferredConstructor reads the
 * pending ShowContextMenuParameter and keeps the group adapter it carries together with that
 * adapter's underlying KeyGroup. It then builds the close-view parameters and the show-card
 * command and makes the close button visible.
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
    public class ViewModelContextMenuKeyGroup : ViewModelBase
    {
        private KeyGroup _KeyGroup;
        private System.Windows.Input.ICommand _ShowCardCommand;

        public ViewModelContextMenuKeyGroup()
        {
        }

        public KeyGroup KeyGroup { get => _KeyGroup; set => _KeyGroup = value; }

        /// <summary>
        /// The view model is resolved first, then the commands, although SetupCommands reads only
        /// ViewID and not the KeyGroup.
        /// </summary>
        public override void DeferredConstructor()
        {
            SetupViewModel();
            SetupCommands();
            SetViewHeader();
        }

        public override void Dispose() { }

        public System.Windows.Input.ICommand ShowCardCommand { get => _ShowCardCommand; set => _ShowCardCommand = value; }

        #region Properties

        private KeyListItemKeyGroupAdapter _KeyListItemKeyGroupAdapter;
        #endregion

        public KeyListItemKeyGroupAdapter KeyListItemKeyGroupAdapter { get => _KeyListItemKeyGroupAdapter; set => _KeyListItemKeyGroupAdapter = value; }

        private void SetupCommands()
        {
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            this.ShowCardCommand = new ShowCardCommand();
        }

        private void SetupViewModel()
        {
            ShowContextMenuParameter parameterObject = ParameterManager.GetParameter<ShowContextMenuParameter>();
            // The cast is direct, so an Element of any other type throws InvalidCastException
            // here. If GetParameter returns null, the Element access throws a
            // NullReferenceException.
            KeyListItemKeyGroupAdapter = (KeyListItemKeyGroupAdapter)parameterObject.Element;
            KeyGroup = KeyListItemKeyGroupAdapter.UnderlyingKeyGroup;
        }

        private void SetViewHeader()
        {
            CloseVisible = true;
        }
    }
}
