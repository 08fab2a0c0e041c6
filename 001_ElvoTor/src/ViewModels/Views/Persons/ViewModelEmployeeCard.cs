using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Persons
{
    /// <summary>
    /// Model of the employee card.
    /// </summary>
    public class ViewModelEmployeeCard : ViewModelBase
    {
        public ViewModelEmployeeCard()
        {
        }

        public Person Employee { get; private set; }

        /// <summary>
        /// True when the card was opened for a new employee.
        /// </summary>
        public bool IsNewEmployee { get; private set; }

        /// <summary>
        /// A ShowNewEmployeeCardParameter selects create mode; any other opening edits the
        /// employee of the ShowCardParameter.
        /// </summary>
        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowNewEmployeeCardParameter>())
            {
                IsNewEmployee = true;
                Employee = (Person)ParameterManager.GetParameter<ShowNewEmployeeCardParameter>().Element;
            }
            else
            {
                Employee = (Person)ParameterManager.GetParameter<ShowCardParameter>().Element;
            }

            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            CloseVisible = true;
        }
    }
}
