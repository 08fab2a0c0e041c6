/*
 * Carries a new WPF Size together with a Window. Both are set once by the constructor and are
 * read-only to receivers.
 */
using ElvoTor.Managers.Messages.DataModel;
using System.Windows;

namespace ElvoTor.Messages.Windows
{
	/// <summary>
	/// Emitted when the mainWindow size is changed
	/// </summary>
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
