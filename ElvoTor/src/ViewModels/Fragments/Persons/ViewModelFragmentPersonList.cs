using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Fragments.Persons;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Fragments.Persons
{
    /// <summary>
    /// Person list fragment: the persons of the current system.
    /// </summary>
    public class ViewModelFragmentPersonList : ViewModelFragment
    {
        public FragmentPersonList View { get; set; }

        private ObservableCollection<Person> _DataItems;
        public ObservableCollection<Person> DataItems
        {
            get => _DataItems;
            set
            {
                _DataItems = value;
                Changed(nameof(DataItems));
            }
        }

        private Person _SelectedItem;
        public Person SelectedItem
        {
            get => _SelectedItem;
            set
            {
                _SelectedItem = value;
                Changed(nameof(SelectedItem));
            }
        }

        public ICommand ShowNewEmployeeCommand { get; private set; }

        public ICommand ShowNewVisitorCommand { get; private set; }

        public ICommand DeletePersonCommand { get; private set; }

        public override void DeferredConstructor()
        {
            ShowNewEmployeeCommand = new RelayCommand(o => ShowNewCard(() => ServiceLocator.Current.GetService<IEmployeeActions>().ShowNewCard()));
            ShowNewVisitorCommand = new RelayCommand(o => ShowNewCard(() => ServiceLocator.Current.GetService<IVisitorActions>().ShowNewCard()));
            DeletePersonCommand = new RelayCommand(DeletePerson, o => SelectedItem != null);
            Refresh();
        }

        public override void Refresh()
        {
            DataItems = ServiceLocator.Current.GetService<IPersonsService>().GetPersonsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
        }

        /// <summary>
        /// The card is a dialog, so the list is reloaded once it has closed, saved or not.
        /// </summary>
        private void ShowNewCard(System.Action showCard)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            showCard();
            Refresh();
        }

        private void DeletePerson(object parameter)
        {
            if (SelectedItem == null)
            {
                return;
            }

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            // The actions ask for confirmation and refuse persons that still hold keys.
            if (SelectedItem.Type == PersonType.Employee)
            {
                ServiceLocator.Current.GetService<IEmployeeActions>().DeleteEmployee(SelectedItem);
            }
            else if (SelectedItem.Type == PersonType.Visitor)
            {
                ServiceLocator.Current.GetService<IVisitorActions>().DeleteVisitor(SelectedItem);
            }

            SelectedItem = null;
            Refresh();
        }
    }
}
