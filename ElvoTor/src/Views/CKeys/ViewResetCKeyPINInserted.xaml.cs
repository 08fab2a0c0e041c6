/*
 * Window that gets a ViewModelResetCKeyPINInserted from the view model manager in its constructor
 * and uses it as DataContext; Dispose returns that view model to the manager before the base class
 * disposes.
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
    public partial class ViewResetCKeyPINInserted : MoveableWindow
    {
        public ViewResetCKeyPINInserted()
        {
            InitializeComponent();

            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelResetCKeyPINInserted>();
        }

        public override void Dispose()
        {
            object dataContext = DataContext;

            // DataContext is copied into a local because a property cannot be passed by ref; the
            // property itself is cleared afterwards.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dataContext);

            dataContext = null;
            this.DataContext = null;

            base.Dispose();
        }
    }
}
