using System;
using WPFInstaller.CustomControls.Windows;
using WPFInstaller.Managers.Base;

namespace WPFInstaller.Managers.Views.Interfaces
{
    /// <summary>
    /// Interface that defines a view manager.
    /// </summary>
    public interface IViewManager : IManagerBase, IDisposable
    {
        #region Methods
        /// <summary>
        /// Method that shows a view.
        /// </summary>
        T ShowView<T>(string dialogID) where T : IMoveableWindow, new();

        /// <summary>
        /// Method that shows a dialog view and wait until user closes it.
        /// </summary>
        T ShowViewDialog<T>(string dialogID) where T : IMoveableWindow, new();

        /// <summary>
        /// Method that closes a view.
        /// </summary>
        void CloseView(string viewID);

        /// <summary>
        /// Method that checks if a view exists.
        /// </summary>
        bool ExistsView(string viewID);
        #endregion
    }
}
