/*
 * Window code-behind that gets its view model from the view model manager when built, returns it
 * to that manager on Dispose, and clears the data context before base cleanup.
 */
using ElvoTor.Managers.ViewModels.Interfaces;

using ElvoTor.Utils.DependencyInjection;

using ElvoTor.ViewModels.Views.Users;



namespace ElvoTor.Views.Users
{
  /// <summary>
  /// Interaction logic for ViewSetUserRights.xaml
  /// </summary>
  public partial class ViewSetUserRights : CustomControls.Windows.MoveableWindow
  {
    #region CONSTRUCTOR
    public ViewSetUserRights()
    {
      InitializeComponent();

      DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelSetUserRights>();
    }
    #endregion

    #region PUBLIC METHODS
    // Cleanup
    public override void Dispose()
    {
      object viewModel = DataContext;
      // DataContext is first copied into a local because DestroyViewModel takes a ref argument,
      // and a property cannot be passed by ref.
      ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
      viewModel = null;

      DataContext = null;

      base.Dispose();
    }
    #endregion PUBLIC METHODS
  }
}
