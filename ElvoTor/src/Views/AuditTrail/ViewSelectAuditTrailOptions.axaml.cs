/*
 * Gives the audit trail options view a ViewModelSelectAuditTrailOptions made by the view model
 * manager, and returns it to that manager when the view is disposed.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Types.AuditTrail;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.AuditTrail;

namespace ElvoTor.Views.AuditTrail
{
    /// <summary>
    /// Interaction logic for ViewSelectAuditTrailOptions.xaml
    /// </summary>
    public partial class ViewSelectAuditTrailOptions
    {
        public ViewSelectAuditTrailOptions()
        {
            InitializeComponent();

            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSelectAuditTrailOptions>();
        }

        public override void Dispose()
        {
            // DestroyViewModel takes its argument by ref, so a local holds the context and the
            // property is set to null separately.
            var vm = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref vm);

            DataContext = null;

            base.Dispose();
        }
    }
}
