/*
 * Signals that no view is registered under a given ID; ViewManager.CloseView throws it when its
 * upper-cased lookup fails, before anything runs on the dispatcher. ToString adds the ID to the
 * ExceptionData report, while ToUserText returns just a localized message.
 */
using ElvoTor.Managers.Views.Exceptions.Base;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.Managers.Views.Exceptions
{
    public class ViewManagerViewIDNotFoundException : ViewManagerBaseException
    {
        #region VARIABLES
        //**********************VARIABLES**********************
        private string _ViewID;

        #endregion VARIABLES

        #region CLASS_CONTRUCTOR
        //***************CLASS_CONTRUCTOR***********************
        public ViewManagerViewIDNotFoundException(string viewID)
            : base("", null) {
            ViewID = viewID;
        }
        public ViewManagerViewIDNotFoundException(string viewID, System.Exception innerException)
            : base("", innerException) {
            ViewID = viewID;
        }

        public ViewManagerViewIDNotFoundException(string viewID, string message, System.Exception innerException)
            : base(message, innerException) {
            ViewID = viewID;
        }


        #endregion CLASS_CONTRUCTOR

        #region PROPERTIES

        //**********************PROPERTIES********************

        public string ViewID {
            get {
                return _ViewID;
            }
            // Private, so the ID stays as passed to the constructor.
            private set {
                _ViewID = value;
            }
        }

        #endregion PROPERTIES



        #region PUBLIC_METHODS

        public override string ToString() {

            // The report comes from ExceptionData built from this exception, extended with the
            // view ID as custom data.
            ExceptionData Ex = new ExceptionData(this);

            //Customized info to exception
            Ex.AddCustomData("ExceptionViewID" + ViewID);


            return Ex.ToString();
        }

        #endregion PUBLIC_METHODS

        public override string ToUserText()
        {
            // The inherited LanguageManager looks the text up by key; the ID is not part of it.
            return LanguageManager["ExceptionViewIDNotFound"];
        }
    }
}
