/*
 * Hosts the job list in a movable window whose view model comes from IViewModelManager. The window
 * subscribes to MainWindowStateChangedMessage at construction and unsubscribes in Dispose. After
 * the first render, it gives the window and the grid named MainGrid a 15-unit margin and a drop
 * shadow, then calls CheckLOTIfNeeded on the view model. Later state messages for this window
 * remove that margin and shadow when it is maximized and restore them for any other state.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Messages.Windows;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Jobs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace ElvoTor.Views.Jobs
{
    /// <summary>
    /// Interaction logic for ViewJobList.xaml
    /// </summary>
    public partial class ViewJobList : MoveableWindow
    {
        #region Constructors

        public ViewJobList()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelJobList>();
            ContentRendered += ViewJobList_ContentRendered;
            SubscribeToMessages();
        }

        /// <summary>
        /// Runs after the content has been rendered, so the visual tree that is searched for
        /// MainGrid already exists.
        /// </summary>
        private void ViewJobList_ContentRendered(object sender, System.EventArgs e)
        {
            Margin = new Thickness(15);

            Grid theGrid = null;
            foreach (Grid item in FindVisualChildren<Grid>(this))
            {
                if (item.Name == "MainGrid")
                {
                    theGrid = item;
                    break;
                }
            }
            // A Grid named MainGrid must exist in the visual tree, otherwise theGrid is still null
            // here and the assignment throws.
            theGrid.Margin = new Thickness(15);
            // These shadow settings are repeated in the non-maximized branch of the state handler
            // and must match it.
            theGrid.Effect = new DropShadowEffect() { BlurRadius = 15, ShadowDepth = 0.5, Opacity = 0.8, RenderingBias = RenderingBias.Quality };
            ((ViewModelJobList)DataContext).CheckLOTIfNeeded();
        }

        #endregion Constructors

        #region Methods

        #region Public

        public override void Dispose()
        {
            object instance = DataContext;
            IViewModelManager ViewModelManager = ServiceLocator.Current.GetService<IViewModelManager>();
            ViewModelManager.DestroyViewModel(ref instance);
            // Removes this window's handler so later state messages no longer reach a disposed
            // window.
            UnsubscribeToMessages();

            instance = null;
            DataContext = null;

            base.Dispose();
        }

        #endregion Public

        #region Private

        #region Messages

        private void SubscribeToMessages()
        {
            ServiceLocator.Current.GetService<IMessageManager>().Subscribe<MainWindowStateChangedMessage>(MainWindowStateChangedMessageRecieved, false);
        }

        private void UnsubscribeToMessages()
        {
            ServiceLocator.Current.GetService<IMessageManager>().Unsubscribe<MainWindowStateChangedMessage>(MainWindowStateChangedMessageRecieved);
        }

        private void MainWindowStateChangedMessageRecieved(MainWindowStateChangedMessage message)
        {
            // Every subscribed window receives each state message, so only messages about this
            // window are acted on.
            if (message.Window == this)
            {
                if (message.NewWindowState == WindowState.Maximized)
                {
                    // A maximized window drops its outer margin and shadow so the content fills
                    // the screen.
                    Margin = new Thickness(0);
                    Grid theGrid = null;
                    foreach (Grid item in FindVisualChildren<Grid>(this))
                    {
                        if (item.Name == "MainGrid")
                        {
                            theGrid = item;
                            break;
                        }
                    }
                    theGrid.Margin = new Thickness(0);
                    theGrid.Effect = null;
                }
                else
                {
                    // Normal and minimized states both restore the same margin and shadow set at
                    // first render.
                    Margin = new Thickness(15);
                    Grid theGrid = null;
                    foreach (Grid item in FindVisualChildren<Grid>(this))
                    {
                        if (item.Name == "MainGrid")
                        {
                            theGrid = item;
                            break;
                        }
                    }
                    theGrid.Margin = new Thickness(15);
                    theGrid.Effect = new DropShadowEffect() { BlurRadius = 15, ShadowDepth = 0.5, Opacity = 0.8, RenderingBias = RenderingBias.Quality };
                }
            }
        }

        #endregion Messages

        #endregion Private

        #endregion Methods
    }
}
