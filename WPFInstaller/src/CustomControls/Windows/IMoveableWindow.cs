using System;

namespace WPFInstaller.CustomControls.Windows
{
    /// <summary>
    /// Interface that defines a moveable window.
    /// </summary>
    public interface IMoveableWindow : IDisposable
    {
        #region Properties

        /// <summary>
        /// Get or set the window data context.
        /// </summary>
        object DataContext { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Method that call to show the window.
        /// </summary>
        void Show();

        /// <summary>
        /// Method that call to show the window as a dialog.
        /// </summary>
        bool? ShowDialog();

        /// <summary>
        /// Method that close the window.
        /// </summary>
        void Close();

        #endregion
    }
}
