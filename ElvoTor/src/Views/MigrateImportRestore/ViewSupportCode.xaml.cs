using System.Windows;
using System.Windows.Controls;
using ElvoTor.CustomControls.Windows;
using ElvoTor.ViewModels.Views.MigrateImportRestore;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Views.MigrateImportRestore
{
    /// <summary>
    /// Interaction logic for ViewSupportCode.xaml
    /// </summary>
    public partial class ViewSupportCode : MoveableWindow
    {
        public ViewSupportCode()
        {
            // InitializeComponent must run first because FirstHalf and LastHalf are created from
            // the XAML.
            InitializeComponent();

            // Grab our viewmodel from our ViewModelManager
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSupportCode>();

            // Focus on the second box
            this.FirstHalf.Focus();

            // Add the event to switch focus
            FirstHalf.TextChanged += FirstHalf_TextChanged;
        }

        /// <summary>
        /// Moves focus to the second box once the first holds exactly four characters, so the code
        /// can be typed straight through.
        /// </summary>
        private void FirstHalf_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Get our text box      
            var txtFirstHalf = sender as Telerik.Windows.Controls.RadWatermarkTextBox;
            
            // Check to see if it has been total filled out with 4 characters
            if (txtFirstHalf.Text.Length == 4)
            {
                this.LastHalf.Focus();
            }
        }

        #region IDisposable Pattern

        public override void Dispose()
        {
            // Cleanup our ViewModel
            var dataContext = this.DataContext;
            // A local copy is passed because DestroyViewModel takes its argument by ref.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref dataContext);
            dataContext = null;
            this.DataContext = null;

            base.Dispose();
        }

        #endregion
    }
}
