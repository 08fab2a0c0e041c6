using ElvoTor.Parameters.General;
using ElvoTor.Types.Confirmation;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.General
{
    /// <summary>
    /// Asks the user to type a given word to confirm an action. Confirming leaves a
    /// ConfirmationWordResultParameter saying whether the word was typed right; closing without
    /// confirming leaves none, which counts as cancelled.
    /// </summary>
    public class ViewModelConfirmationWord : ViewModelBase
    {
        public string Word { get; private set; } = string.Empty;

        private string _TypedWord = string.Empty;
        public string TypedWord
        {
            get => _TypedWord;
            set
            {
                _TypedWord = value;
                Changed(nameof(TypedWord));
            }
        }

        public ICommand ConfirmCommand { get; private set; }

        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ConfirmationWordParameter>())
            {
                Word = ParameterManager.GetParameter<ConfirmationWordParameter>().Word;
            }
            ConfirmCommand = new RelayCommand(ExecuteConfirmCommand, null);
            CloseVisible = true;
        }

        private void ExecuteConfirmCommand(object parameter)
        {
            ConfirmationResultType result = TypedWord == Word ? ConfirmationResultType.Correct : ConfirmationResultType.Incorrect;
            ParameterManager.AddParameter(new ConfirmationWordResultParameter(result));
            ViewManager.CloseView(ViewID);
        }
    }
}
