using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;

namespace ElvoTor.ViewModels.Views.HandOuts
{
    /// <summary>
    /// The users a key can be handed out to, shown when the hand-out person list switches to them.
    /// </summary>
    public class ViewModelSelectHandOutUserList : ViewModelBase
    {
        private ObservableCollection<User> _DataItems;
        public ObservableCollection<User> DataItems
        {
            get => _DataItems;
            set
            {
                _DataItems = value;
                Changed(nameof(DataItems));
            }
        }

        private User _SelectedItem;
        public User SelectedItem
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
            DataItems = ServiceLocator.Current.GetService<IUsersService>().GetUsersForHandOut(ProgramContext.Current.System.CurrentSystem.ID);
        }
    }
}
