using ElvoTor.Commands.Updates;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Validators;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Model of the key group card. Edits go to a clone and reach the list's key group only on a
    /// successful save.
    /// </summary>
    public class ViewModelKeyGroupCard : ViewModelBase
    {
        public ViewModelKeyGroupCard()
        {
        }

        public KeyListItemKeyGroupAdapter KeyListItemKeyGroupAdapter { get; set; }

        public KeyGroup KeyGroup { get; set; }

        public KeyGroup OriginalKeyGroup { get; set; }

        public ICommand UpdateKeyGroupCommand { get; set; }

        /// <summary>
        /// The element is read from the card parameter that the card command added.
        /// </summary>
        public override void DeferredConstructor()
        {
            // The parameter's Element must be a KeyListItemKeyGroupAdapter, or the cast throws.
            ShowCardParameter parameter = ParameterManager.GetParameter<ShowCardParameter>();
            KeyListItemKeyGroupAdapter = (KeyListItemKeyGroupAdapter)parameter.Element;
            OriginalKeyGroup = KeyListItemKeyGroupAdapter.UnderlyingKeyGroup;
            KeyGroup = OriginalKeyGroup.CloneEntity();

            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            UpdateKeyGroupCommand = new RelayCommand(o => DoUpdateKeyGroup(), o => new KeyGroupValidator().ValidateCard(KeyGroup).Validated);
            CloseViewCommand = new RelayCommand(OnCloseView);
            CloseVisible = true;
        }

        public void OnCloseView(object data)
        {
            // True asks before discarding edits that were not saved.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, !KeyGroup.Compare(OriginalKeyGroup, KeyGroup));
            new CloseViewCommand().Execute(CloseViewCommandParams);
        }

        private void DoUpdateKeyGroup()
        {
            ForceToSaveFocusedElement();

            var result = new KeyGroupValidator().ValidateCard(KeyGroup);
            if (!result.Validated)
            {
                MessageDialogManager.ShowError(result.ValidationErrorMessage);
                return;
            }

            // The shared original is saved, so the list row shows the new values without a reload.
            OriginalKeyGroup.AssignEntity(KeyGroup);
            new UpdateKeyGroupCommand().Execute(OriginalKeyGroup);

            ViewManager.CloseView(ViewID);
        }
    }
}
