/*
 * Window whose constructor creates a ViewModelResetCKeyPIN through the view model manager, sets it
 * as DataContext and keeps a typed reference to it. When the window loads, the view model's PUK,
 * NewPIN and ConfirmedPIN are copied into the three password boxes. Dispose hands the view model
 * back to the manager and then clears the DataContext.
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
    public partial class ViewResetCKeyPIN : MoveableWindow
    {
        private ViewModelResetCKeyPIN viewModelResetCKeyPIN;

        public ViewResetCKeyPIN()
        {
            InitializeComponent();

            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelResetCKeyPIN>();
            // Typed copy of the DataContext, so the Loaded handler can read the PIN properties
            // without casting.
            viewModelResetCKeyPIN = (ViewModelResetCKeyPIN)DataContext;
            this.Loaded += ViewResetCKeyPIN_Loaded;
        }

        /// <summary>
        /// Values flow one way, from view model to boxes, each time Loaded is raised; later changes
        /// to these view model properties are not copied into the boxes by this code.
        /// </summary>
        private void ViewResetCKeyPIN_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            PUKRadPasswordBox.Password = viewModelResetCKeyPIN.PUK;
            NewPINRadPasswordBox.Password = viewModelResetCKeyPIN.NewPIN;
            ConfirmedPINRadPasswordBox.Password = viewModelResetCKeyPIN.ConfirmedPIN;
        }

        public override void Dispose()
        {
            object dataContext = DataContext;

            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dataContext);

            dataContext = null;
            this.DataContext = null;

            base.Dispose();
        }
    }
}
