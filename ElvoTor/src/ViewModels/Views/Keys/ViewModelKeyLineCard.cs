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
    /// Model of the key line card. Edits, marking and alternative marking included, go to a clone
    /// and reach the list's key line only on a successful save.
    /// </summary>
    public class ViewModelKeyLineCard : ViewModelBase
    {
        public ViewModelKeyLineCard()
        {
        }

        public KeyListItemKeyLineAdapter KeyListItemKeyLineAdapter { get; set; }

        public KeyLine KeyLine { get; set; }

        public KeyLine OriginalKeyLine { get; set; }

        public ICommand UpdateKeyLineCommand { get; set; }

        /// <summary>
        /// The element is read from the card parameter that the card command added.
        /// </summary>
        public override void DeferredConstructor()
        {
            // The parameter's Element must be a KeyListItemKeyLineAdapter, or the cast throws.
            ShowCardParameter parameter = ParameterManager.GetParameter<ShowCardParameter>();
            KeyListItemKeyLineAdapter = (KeyListItemKeyLineAdapter)parameter.Element;
            OriginalKeyLine = KeyListItemKeyLineAdapter.UnderlyingKeyLine;
            KeyLine = OriginalKeyLine.CloneEntity();

            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            UpdateKeyLineCommand = new RelayCommand(o => DoUpdateKeyLine(), o => new KeyLineValidator().ValidateCard(KeyLine).Validated);
            CloseViewCommand = new RelayCommand(OnCloseView);
            CloseVisible = true;
        }

        public void OnCloseView(object data)
        {
            // True asks before discarding edits that were not saved.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, !KeyLine.Compare(OriginalKeyLine, KeyLine));
            new CloseViewCommand().Execute(CloseViewCommandParams);
        }

        private void DoUpdateKeyLine()
        {
            ForceToSaveFocusedElement();

            var result = new KeyLineValidator().ValidateCard(KeyLine);
            if (!result.Validated)
            {
                MessageDialogManager.ShowError(result.ValidationErrorMessage);
                return;
            }

            // The whole key line is written, so marking and alternative marking are kept too,
            // which the list's own cell edits do not store.
            OriginalKeyLine.AssignEntity(KeyLine);
            new UpdateKeyLineCommand().Execute(OriginalKeyLine);

            ViewManager.CloseView(ViewID);
        }
    }
}
