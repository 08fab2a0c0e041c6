/*
 * Starts the WPF application by enabling Windows Forms visual styles, hooking a domain-wide
 * unhandled exception handler, switching to explicit shutdown and handing control to
 * AppController. Errors that reach either handler are shown in an error message box. When the
 * outer message is empty, the inner exception's message is used instead. The domain handler also
 * logs the first line of the stack trace through the log manager from the service locator.
 */
using ElvoTor.AppFlow;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Logs.Interfaces;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace ElvoTor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            // With explicit shutdown, closing the last window does not end the process; it keeps
            // running until Shutdown is called.
            this.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            AppController app = new AppController();
            app.StartApplication();
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            string errorMsg = e.Exception.Message;
            if(string.IsNullOrEmpty(errorMsg))
            {
                if(e.Exception.InnerException != null)
                {
                    errorMsg = e.Exception.InnerException.Message;
                }
            }

            MessageBoxResult result = MessageBox.Show(errorMsg, "CLIQ Local Manager", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = e.ExceptionObject as Exception;
            string exceptionMsg = ex.Message;
            // Only the text before the first newline is logged, which is normally the innermost
            // stack frame.
            string stackstrace = ex.StackTrace.Split('\n').First();

            ILogManager log = ServiceLocator.Current.GetService<ILogManager>();
            log.LogError(stackstrace);

            if(string.IsNullOrEmpty(exceptionMsg))
            {
                if(ex.InnerException != null)
                {
                    exceptionMsg = ex.InnerException.Message;
                }
            }

            MessageBoxResult result = MessageBox.Show(exceptionMsg, "CLIQ Local Manager", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
