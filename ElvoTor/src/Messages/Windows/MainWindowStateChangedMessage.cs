/*
 * Carries a new WPF WindowState together with the Window it applies to.
 */
using ElvoTor.Managers.Messages.DataModel;
using System.Windows;

namespace ElvoTor.Messages.Windows
{
	/// <summary>
	/// Emitted when the mainWindow state is changed
	/// </summary>
	public class MainWindowStateChangedMessage : MessageBase
    {
        public MainWindowStateChangedMessage(WindowState newWindowState, Window window)
        {
            NewWindowState = newWindowState;
            Window = window;
        }

        /// <summary>
        /// The internal setters let code in this assembly change both values after construction.
        /// </summary>
        public WindowState NewWindowState { get; internal set; }
        public Window Window { get; internal set; }
    }
}
