/*
 * Message carrying a WindowState value; its get-only property can be assigned only in the
 * constructor.
 */
using System.Windows;
using WPFInstaller.Managers.Messages.DataModel;

namespace WPFInstaller.Messages.Windows
{
    public class MainWindowStateChangedMessage : MessageBase
    {
        public MainWindowStateChangedMessage(WindowState newWindowState)
        {
            NewWindowState = newWindowState;
        }

        public WindowState NewWindowState { get; }
    }
}
