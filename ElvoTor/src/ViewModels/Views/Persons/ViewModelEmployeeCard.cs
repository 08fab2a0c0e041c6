using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands.Updates;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Types.UI;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Persons
{
    /// <summary>
    /// Model of the employee card. Edits go to a clone and reach OriginalEmployee only when a save
    /// passes validation, as on the visitor card.
    /// </summary>
    public class ViewModelEmployeeCard : ViewModelBase
    {
        public ViewModelEmployeeCard()
        {
        }

        public Person Employee { get; private set; }

        public Person OriginalEmployee { get; private set; }

        /// <summary>
        /// True when the card was opened for a new employee.
        /// </summary>
        public bool IsNewEmployee { get; private set; }

        /// <summary>
        /// Creates the employee in create mode and updates it in edit mode.
        /// </summary>
        public ICommand SaveEmployeeCommand { get; set; }

        /// <summary>
        /// A ShowNewEmployeeCardParameter selects create mode; any other opening edits the
        /// employee of the ShowCardParameter.
        /// </summary>
        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowNewEmployeeCardParameter>())
            {
                IsNewEmployee = true;
                OriginalEmployee = (Person)ParameterManager.GetParameter<ShowNewEmployeeCardParameter>().Element;
            }
            else
            {
                OriginalEmployee = (Person)ParameterManager.GetParameter<ShowCardParameter>().Element;
            }
            Employee = OriginalEmployee.CloneEntity();

            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            SaveEmployeeCommand = new RelayCommand(OnSaveEmployee);
            CloseViewCommand = new RelayCommand(OnCloseView);
            CloseVisible = true;
        }

        public void OnCloseView(object data)
        {
            // True asks before discarding edits that were not saved.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, !Person.Compare(OriginalEmployee, Employee));
            new CloseViewCommand().Execute(CloseViewCommandParams);
        }

        private void OnSaveEmployee(object parameter)
        {
            // Pushes any pending edit from the focused control into Employee before validating.
            ForceToSaveFocusedElement();

            CustomValidationResult validationResult = new EmployeeValidator().ValidateCard(Employee, IsNewEmployee ? InformationCardMode.Create : InformationCardMode.Edit);
            if (!validationResult.Validated)
            {
                MessageDialogManager.ShowError(validationResult.ValidationErrorMessage);
                return;
            }

            OriginalEmployee.AssignEntity(Employee);

            if (IsNewEmployee)
            {
                ServiceLocator.Current.GetService<IEmployeeActions>().CreateEmployee(OriginalEmployee);
            }
            else
            {
                new UpdateEmployeeCommand().Execute(OriginalEmployee);
            }

            ViewManager.CloseView(ViewID);
        }
    }
}
