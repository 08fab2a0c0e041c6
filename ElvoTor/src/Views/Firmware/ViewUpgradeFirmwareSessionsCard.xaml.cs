/*
 * Firmware upgrade sessions window. It gets a ViewModelUpgradeFirmwareSessionsCard from the view
 * model manager when it is constructed and returns it through DestroyViewModel when it is
 * disposed.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Firmware;
namespace ElvoTor.Views.Firmware
{
    public partial class ViewUpgradeFirmwareSessionsCard : MoveableWindow
    {
        public ViewUpgradeFirmwareSessionsCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelUpgradeFirmwareSessionsCard>();
        }
        public override void Dispose()
        {
            object viewModel = DataContext;
            // DestroyViewModel receives this local by ref because DataContext is a property and
            // cannot be passed that way.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            viewModel = null;
            DataContext = null;
            base.Dispose();
        }
    }
}
