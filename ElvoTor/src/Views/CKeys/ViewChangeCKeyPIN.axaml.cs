/*
 * Drives the change PIN view: the constructor gets a ViewModelChangeCKeyPIN from the view model
 * manager, keeps a typed reference to it and hooks Loaded and PreviewKeyDown. On load the three
 * password boxes are filled from the view model's PIN values, Escape closes the view through the
 * view manager, and Dispose hands the view model back.
 */
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.CKeys;
using System.Windows;
using System.Windows.Input;

namespace ElvoTor.Views.CKeys
{
    /// <summary>
    /// Interaction logic for ViewChangeCKeyPIN.xaml
    /// </summary>
    public partial class ViewChangeCKeyPIN
    {
        /// <summary>
        /// Same object as DataContext, cast once so the Loaded handler can read the PIN properties
        /// directly.
        /// </summary>
        private ViewModelChangeCKeyPIN _viewModel;

        public ViewChangeCKeyPIN()
        {
            InitializeComponent();
            
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelChangeCKeyPIN>();

            _viewModel = (ViewModelChangeCKeyPIN)DataContext;

            Loaded += ViewChangeCKeyPIN_Loaded;
            PreviewKeyDown += ViewChangeCKeyPIN_PreviewKeyDown;
        }

        private void ViewChangeCKeyPIN_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown is raised before child controls handle the key, so Escape is seen
            // even while a password box has focus; other keys pass on untouched.
            if (e.Key == Key.Escape)
            {
                // Escape asks the view manager to close this view, by the ID it was opened with.
                ServiceLocator.Current.GetService<IViewManager>().CloseView(nameof(ViewChangeCKeyPIN));
            }
        }

        private void ViewChangeCKeyPIN_Loaded(object sender, RoutedEventArgs e)
        {
            // The password boxes are set in code, not by binding, so they show whatever PINs the
            // view model holds when the view loads.
            _oldPINPass.Password = _viewModel.OldPIN;
            _newPINPass.Password = _viewModel.NewPIN;
            _verifyNewPINPass.Password = _viewModel.ConfirmedPIN;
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
