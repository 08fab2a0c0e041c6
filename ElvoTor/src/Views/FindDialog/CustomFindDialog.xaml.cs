/*
 * Find dialog that loads its XAML, puts keyboard focus in the search box, takes a
 * ViewModelCustomFindDialog from the view model manager as its data context, and closes when
 * Escape is pressed.
 */
using System.Windows.Input;
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.FindDialog;
namespace ElvoTor.Views.FindDialog
{
    public partial class CustomFindDialog : MoveableWindow
    {
        public CustomFindDialog()
        {
            InitializeComponent();
            // FindTextBox exists only after InitializeComponent, so the focus call must come after
            // it.
            FindTextBox.Focus();
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelCustomFindDialog>();
        }

        void Dialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }
    }
}
