using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.CustomControls.Windows;
using ElvoTor.DataModel;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Pickers;
using System.Collections.ObjectModel;

namespace ElvoTor.Views.Pickers
{
    /// <summary>
    /// Picks the persons for the access report: the left list holds the persons of the current
    /// system, the right list the ones chosen.
    /// </summary>
    public partial class ViewPickerPersonList : MoveableWindow
    {
        public ViewPickerPersonList()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelGenericPicker<Person>>();

            LoadList();
        }

        public override void Dispose()
        {
            object viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            DataContext = null;

            base.Dispose();
        }

        private void LoadList()
        {
            ColumnsDataModel columnsDataModel = ServiceLocator.Current.GetService<IColumnsActions>().GetColumnsByUser(ColumnsSection.PickerAccessesPersonList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            ObservableCollection<Person> persons = ServiceLocator.Current.GetService<IPersonsService>().GetPersonsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            (DataContext as ViewModelGenericPicker<Person>).SetupData(columnsDataModel, persons, new ObservableCollection<Person>());
        }
    }
}
