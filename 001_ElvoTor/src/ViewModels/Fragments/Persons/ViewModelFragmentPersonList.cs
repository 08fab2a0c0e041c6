using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Fragments.Persons;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;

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

        public override void DeferredConstructor()
        {
            Refresh();
        }

        public override void Refresh()
        {
            DataItems = ServiceLocator.Current.GetService<IPersonsService>().GetPersonsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
        }
    }
}
