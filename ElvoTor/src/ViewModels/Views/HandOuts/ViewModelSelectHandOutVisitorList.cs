using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;

namespace ElvoTor.ViewModels.Views.HandOuts
{
    /// <summary>
    /// The visitors a key can be handed out to, shown when the hand-out person list switches to them.
    /// </summary>
    public class ViewModelSelectHandOutVisitorList : ViewModelBase
    {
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

        public void ActivateViewModel()
        {
            DataItems = ServiceLocator.Current.GetService<IPersonsService>().GetVisitorsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
        }
    }
}
