/*
 * Window that creates its ViewModelNewMultipleCylinderCard through the view model manager when
 * constructed and releases it through the same manager on Dispose, so creation and destruction
 * both go through the manager.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.ViewModels.Views.Cylinders;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.Views.Cylinders
{
    public partial class ViewNewMultipleCylinderCard : MoveableWindow
    {
        public ViewNewMultipleCylinderCard()
        {
            InitializeComponent();

            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelNewMultipleCylinderCard>();
        }

        public override void Dispose()
        {
            object dataContext = DataContext;

            // The manager takes the reference by ref, which a property cannot supply, so the local
            // copy is passed instead.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dataContext);

            dataContext = null;
            // Detaches the destroyed view model from the window before the base class disposes.
            this.DataContext = null;

            base.Dispose();
        }
    }
}
