/*
 * Window showing a RadGridView bound to a ViewModelSelectKeyBrokenLostKeyList that comes from the
 * view-model manager; it blocks the grid's own column sorting and, on Dispose, returns the view
 * model to the manager.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.KeyBrokenLost;
using System.Windows;
using Telerik.Windows.Controls;

namespace ElvoTor.Views.KeyBrokenLost
{
    /// <summary>
    /// Interaction logic for ViewSelectBrokenLostKeyList.xaml
    /// </summary>
    public partial class ViewSelectBrokenLostKeyList : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectBrokenLostKeyList()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectKeyBrokenLostKeyList>();
            // Subscribed after InitializeComponent, because the RadGridView field is only assigned
            // once the XAML has loaded.
            RadGridView.Sorting += RadGridView_Sorting;
        }

        public override void Dispose()
        {
            object viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            DataContext = null;
            base.Dispose();
        }

        private void RadGridView_Sorting(object sender, GridViewSortingEventArgs e)
        {
            // Cancelling every sort request keeps the rows in the order the view model supplies.
            e.Cancel = true;
        }
    }
}
