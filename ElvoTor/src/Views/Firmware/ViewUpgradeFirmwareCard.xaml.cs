/*
 * Firmware upgrade window built like the other cards. The constructor loads the XAML and sets a
 * ViewModelUpgradeFirmwareCard from the view model manager as the data context, and Dispose gives
 * it back to that manager. The Telerik import supplies the event-args type for the date-time
 * picker parse handler.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Firmware;
using Telerik.Windows.Controls;
namespace ElvoTor.Views.Firmware
{
    public partial class ViewUpgradeFirmwareCard : MoveableWindow
    {
        public ViewUpgradeFirmwareCard()
        {
            InitializeComponent();
            // InitializeComponent runs first so the named elements exist before the bindings are
            // evaluated against the new context.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelUpgradeFirmwareCard>();
        }
        public override void Dispose()
        {
            object viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            viewModel = null;
            DataContext = null;
            base.Dispose();
        }

        private void RadDateTimePicker_ParseDateTimeValue(object sender, ParseDateTimeEventArgs args)
        {
            
        }
    }
}
