/*
 * Opens windows by dialog ID as plain or dialog views, and closes or checks them by view ID; T
 * needs a public parameterless constructor.
 */
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.Base;

namespace ElvoTor.Managers.Views.Interfaces
{
    public interface IViewManager: IManagerBase
    {
        T ShowView<T>(string dialogID) where T: IMoveableWindow, new();
        T ShowViewDialog<T>(string dialogID) where T: IMoveableWindow, new();
        void CloseView(string viewID);
        bool ExistsView(string viewID);
    }
}
