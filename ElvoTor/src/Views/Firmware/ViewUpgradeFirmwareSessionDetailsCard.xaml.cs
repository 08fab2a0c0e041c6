/*
 * Window for firmware upgrade session details. Its ViewModelUpgradeFirmwareSessionDetailsCard is
 * created by the view model manager in the constructor, and the same manager destroys it in
 * Dispose.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Firmware;
namespace ElvoTor.Views.Firmware
{
    public partial class ViewUpgradeFirmwareSessionDetailsCard : MoveableWindow
    {
        public ViewUpgradeFirmwareSessionDetailsCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelUpgradeFirmwareSessionDetailsCard>();
        }
        public override void Dispose()
        {
            object viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            viewModel = null;
            DataContext = null;
            // Base disposal comes last, after the view model has been released and the context
            // cleared.
            base.Dispose();
        }
    }
}
