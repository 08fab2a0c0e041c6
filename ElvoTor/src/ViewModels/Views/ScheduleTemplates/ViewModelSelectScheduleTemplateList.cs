using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.ScheduleTemplates
{
    /// <summary>
    /// The schedule templates of the current system; selecting one hands it to the key's schedule
    /// card.
    /// </summary>
    public class ViewModelSelectScheduleTemplateList : ViewModelBase
    {
        public ObservableCollection<ScheduleTemplate> DataItems { get; private set; }

        private ScheduleTemplate _SelectedItem;
        public ScheduleTemplate SelectedItem
        {
            get => _SelectedItem;
            set
            {
                _SelectedItem = value;
                Changed(nameof(SelectedItem));
            }
        }

        public ICommand SelectScheduleTemplateItemCommand { get; } = new SelectScheduleTemplateItemCommand();

        public override void DeferredConstructor()
        {
            DataItems = ServiceLocator.Current.GetService<IScheduleTemplatesService>().GetScheduleTemplatesBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            CloseVisible = true;
        }
    }
}
