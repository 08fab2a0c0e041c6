/*
 * Message carrying a new Size together with the Window it refers to; both are set in the
 * constructor and read-only from outside.
 */
using System.Windows;
using WPFInstaller.Managers.Messages.DataModel;

namespace WPFInstaller.Messages.Windows
{
    public class MainWindowSizeChangedMessage : MessageBase
    {
        public MainWindowSizeChangedMessage(Size newSize, Window window)
        {
            Size = newSize;
            Window = window;
        }

        public Size Size { get; private set; }
        public Window Window { get; private set; }
    }
}
