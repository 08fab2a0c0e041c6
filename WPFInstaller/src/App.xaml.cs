using System.Windows;
using WPFInstaller.AppFlow;

namespace WPFInstaller
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The application ends when the controller calls Shutdown, not when a window closes.
            this.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            AppController app = new AppController();
            app.StartApplication();
        }
    }
}
