/*
 * Ties the switch cylinder audit trail view to a ViewModelSwitchCylinderAuditTrail that the view
 * model manager creates at construction and destroys in Dispose.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Types.AuditTrail;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.AuditTrail;

namespace ElvoTor.Views.AuditTrail
{
    /// <summary>
    /// Interaction logic for ViewSwitchCylinderAuditTrail.xaml
    /// </summary>
    public partial class ViewSwitchCylinderAuditTrail
    {
        public ViewSwitchCylinderAuditTrail()
        {
            // The markup's controls are built before the DataContext is set, so their bindings
            // pick up the view model when it is assigned.
            InitializeComponent();

            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSwitchCylinderAuditTrail>();
        }

        public override void Dispose()
        {
            var vm = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref vm);

            DataContext = null;

            base.Dispose();
        }
    }
}
