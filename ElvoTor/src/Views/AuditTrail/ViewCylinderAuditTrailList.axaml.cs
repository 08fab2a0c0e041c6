/*
 * Backs the cylinder audit trail list view with a view model that it gets from the view model
 * manager when it is built and hands back to that manager when it is disposed.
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
    /// Interaction logic for ViewCylinderAuditTrailList.xaml
    /// </summary>
    public partial class ViewCylinderAuditTrailList
    {
        public ViewCylinderAuditTrailList()
        {
            InitializeComponent();

            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelCylinderAuditTrailList>();
        }

        public override void Dispose()
        {
            // Only the local copy goes by ref, so the manager can change only vm; DataContext
            // itself is cleared below.
            var vm = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref vm);

            DataContext = null;

            base.Dispose();
        }
    }
}
