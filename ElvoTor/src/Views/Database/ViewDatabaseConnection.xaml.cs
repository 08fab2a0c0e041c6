/*
 * Hosts the database connection settings in a movable window. The window takes its view model from
 * IViewModelManager when it is built. Dispose returns the view model to that manager and clears
 * DataContext before base disposal.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Database;

namespace ElvoTor.Views.Database
{
    /// <summary>
    /// Interaction logic for ViewDatabaseConnection.xaml
    /// </summary>
    public partial class ViewDatabaseConnection : MoveableWindow
    {
        #region Constructors

        public ViewDatabaseConnection()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelDatabaseConnection>();
        }

        #endregion Constructors

        #region Methods

        #region Public

        public override void Dispose()
        {
            object instance = DataContext;
            IViewModelManager ViewModelManager = ServiceLocator.Current.GetService<IViewModelManager>();
            ViewModelManager.DestroyViewModel(ref instance);

            instance = null;
            // Cleared after DestroyViewModel so bindings stop pointing at the destroyed view
            // model.
            DataContext = null;

            base.Dispose();
        }

        #endregion Public

        #endregion Methods
    }
}
