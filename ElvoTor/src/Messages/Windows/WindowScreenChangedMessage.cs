using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Windows
{
	/// <summary>
	/// Emitted when the change of screen is triggered
	/// </summary>
	public class WindowScreenChangedMessage : MessageBase
    {
        /// <summary>
        /// Holds the screen that is current after the change.
        /// </summary>
        public WindowScreenChangedMessage(WpfScreen currentScreen)
        {
            CurrentScreen = currentScreen;
        }

        /// <summary>
        /// The setter is internal, so code in this assembly can swap the screen after sending.
        /// </summary>
        public WpfScreen CurrentScreen { get; internal set; }
    }
}
