/*
 * Exception raised when closing a view whose ID is not registered with the view manager. It stores
 * the requested ID as given, ToString adds it to the ExceptionData report, and ToUserText returns
 * a fixed message for the user.
 */
using System;
using WPFInstaller.Managers.Views.Exceptions.Base;

namespace WPFInstaller.Managers.Views.Exceptions
{
    public class ViewManagerViewIDNotFoundException : ViewManagerBaseException
    {
        public ViewManagerViewIDNotFoundException(string viewID) : base("", null)
        {
            ViewID = viewID;
        }

        public ViewManagerViewIDNotFoundException(string viewID, Exception innerException) : base("", innerException)
        {
            ViewID = viewID;
        }

        public ViewManagerViewIDNotFoundException(string viewID, string message, Exception innerException) : base(message, innerException)
        {
            ViewID = viewID;
        }

        #region Properties

        private string _viewID;
        public string ViewID
        {
            get => _viewID;
            private set => _viewID = value;
        }

        #endregion

        public override string ToString()
        {
            Utils.Exceptions.ExceptionData eData = new Utils.Exceptions.ExceptionData(this);
            // The ID appears here in its original case, although ViewManager compares upper-cased
            // keys; for example, a request for "main" was checked against "MAIN".
            eData.AddCustomData("ViewManager.ViewID: " + ViewID);
            return eData.ToString();
        }

        public override string ToUserText()
        {
            return "The specified ViewID does not exist. Unable to close view.";
        }
    }
}
