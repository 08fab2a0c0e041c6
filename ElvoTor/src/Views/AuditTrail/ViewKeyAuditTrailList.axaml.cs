/*
 * Pairs the key audit trail list view with a ViewModelKeyAuditTrailList from the view model
 * manager, created once the markup is built and destroyed again on Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Types.AuditTrail;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.AuditTrail;
using System.Windows;

namespace ElvoTor.Views.AuditTrail
{
    /// <summary>
    /// Interaction logic for ViewKeyAuditTrailList.xaml
    /// </summary>
    public partial class ViewKeyAuditTrailList
    {
        public ViewKeyAuditTrailList()
        {
            InitializeComponent();

            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelKeyAuditTrailList>();
        }

        /// <summary>
        /// Order matters: the view model goes back to the manager first, then the DataContext is
        /// dropped, and the base cleanup runs last.
        /// </summary>
        public override void Dispose()
        {
            var vm = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref vm);

            DataContext = null;

            base.Dispose();
        }
    }
}
