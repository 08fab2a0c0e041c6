using ElvoTor.Context;
using ElvoTor.DataModel.Lists.RemoteList;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;

namespace ElvoTor.ViewModels.Fragments.Remote
{
    /// <summary>
    /// Remote list fragment: the controllers and remote PDs of the current system.
    /// </summary>
    public class ViewModelFragmentRemoteList : ViewModelFragment
    {
        private ObservableCollection<RemoteListItemAdapter> _DataItems;
        public ObservableCollection<RemoteListItemAdapter> DataItems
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
            DataItems = ServiceLocator.Current.GetService<IRemoteListService>().GetRemoteListBySystem(ProgramContext.Current.System.CurrentSystem.ID);
        }
    }
}
