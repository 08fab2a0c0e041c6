using ElvoTor.Parameters.Lockchart;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    /// <summary>
    /// Model of the window that selects keys or cylinders for the lockchart.
    /// </summary>
    public class ViewModelSelectKeysOrCylinders : ViewModelBase
    {
        public ViewModelSelectKeysOrCylinders()
        {
        }

        /// <summary>
        /// Takes the chosen <see cref="SelectionKeyCylinderType"/> as its command parameter.
        /// </summary>
        public ICommand SelectCommand { get; private set; }

        public override void DeferredConstructor()
        {
            CloseVisible = true;
            CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID, false);
            SelectCommand = new RelayCommand(OnSelectCommand);
        }

        /// <summary>
        /// Leaves the choice for the caller as a parameter and closes the dialog.
        /// </summary>
        private void OnSelectCommand(object parameter)
        {
            ParameterManager.AddParameter(new SelectionKeysOrCylindersParameter((SelectionKeyCylinderType)parameter));
            this.CloseViewCommand.Execute(CloseViewCommandParams);
        }
    }
}
