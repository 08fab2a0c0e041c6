/*
 * Creates a ViewModelContextMenuCKey through the view model manager as the context menu's
 * DataContext and hands it back to that manager on Dispose, clearing the DataContext before the
 * base cleanup runs.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.CKeys;
using ElvoTor.Views.AuditTrail;

namespace ElvoTor.Views.CKeys
{
    public partial class ViewContextMenuCKey
    {
        public ViewContextMenuCKey()
        {
            InitializeComponent();

            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelContextMenuCKey>();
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
