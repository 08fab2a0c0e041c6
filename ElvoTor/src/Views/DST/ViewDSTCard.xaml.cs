/*
 * Card window that takes its view model from the view model manager at construction and returns it
 * to that manager in Dispose. The data context is then cleared, and the base window disposes
 * itself.
 */
using System.Windows;
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.DST;
using Telerik.Windows.Controls;

namespace ElvoTor.Views.DST
{
    /// <summary>
    /// Interaction logic for ViewDSTCard.xaml
    /// </summary>
    public partial class ViewDSTCard : MoveableWindow
    {
        public ViewDSTCard()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelDSTCard>();
        }

        public override void Dispose()
        {
            // DestroyViewModel takes a ref argument, which a property cannot supply, so the data
            // context is copied into a local first.
            var viewModel = DataContext;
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
