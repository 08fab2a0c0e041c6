/*
 * Binds the switch key audit trail view to a ViewModelSwitchKeyAuditTrail obtained from the view
 * model manager, and releases it through the same manager when the view is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Types.AuditTrail;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.AuditTrail;
using ElvoTor.ViewModels.Views.CKeys;

namespace ElvoTor.Views.AuditTrail
{
    /// <summary>
    /// Interaction logic for ViewSwitchKeyAuditTrail.xaml
    /// </summary>
    public partial class ViewSwitchKeyAuditTrail
    {
        public ViewSwitchKeyAuditTrail()
        {
            InitializeComponent();

            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSwitchKeyAuditTrail>();
        }

        public override void Dispose()
        {
            var vm = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref vm);

            // Clearing DataContext after DestroyViewModel leaves the view with no reference to the
            // released view model.
            DataContext = null;

            base.Dispose();
        }
    }
}
