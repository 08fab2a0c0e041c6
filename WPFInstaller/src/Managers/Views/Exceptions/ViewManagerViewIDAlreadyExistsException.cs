/*
 * Exception raised when a view is opened under an ID that is already registered with the view
 * manager. It keeps the ID exactly as the caller supplied it. ToString appends that ID to the
 * details built by ExceptionData, and ToUserText returns a fixed message.
 */
using System;
using WPFInstaller.Managers.Views.Exceptions.Base;

namespace WPFInstaller.Managers.Views.Exceptions
{
    public class ViewManagerViewIDAlreadyExistsException : ViewManagerBaseException
    {
        public ViewManagerViewIDAlreadyExistsException(string viewID) : base("", null)
        {
            ViewID = viewID;
        }

        public ViewManagerViewIDAlreadyExistsException(string viewID, Exception innerException) : base("", innerException)
        {
            ViewID = viewID;
        }

        public ViewManagerViewIDAlreadyExistsException(string viewID, string message, Exception innerException) : base(message, innerException)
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
            // Adds the ID as a custom entry so logged output shows which view ID collided.
            eData.AddCustomData("ViewManager.ViewID: " + ViewID);
            return eData.ToString();
        }
        public override string ToUserText()
        {
            return "The specified ViewID already exists. Unable to show view.";
        }
    }
}
