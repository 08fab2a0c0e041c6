/*
 * Window that sets a newly created ViewModelCKeyCard as its DataContext when constructed, and
 * hands that view model back to the same view model manager for destruction on Dispose.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.ViewModels.Views.CKeys;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.Views.CKeys
{
    public partial class ViewCKeyCard : MoveableWindow
    {
        public ViewCKeyCard()
        {
            InitializeComponent();

            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelCKeyCard>();
        }

        public override void Dispose()
        {
            object dataContext = DataContext;

            // A property cannot be passed by ref in C#, so DataContext is first copied into a
            // local.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dataContext);

            dataContext = null;
            // Cleared after destruction so the window's bindings no longer point at the destroyed
            // view model.
            this.DataContext = null;

            base.Dispose();
        }
    }
}
