/*
 * Signals that a view ID is already registered; ViewManager throws it from CreateViewReturnWindow
 * before creating a second window under the same upper-cased ID. ToString folds the ID into the
 * report built by ExceptionData, while ToUserText gives only a localized message.
 */
using ElvoTor.Managers.Views.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;



namespace ElvoTor.Managers.Views.Exceptions
{
    public class ViewManagerViewIDAlreadyExistsException : ViewManagerBaseException
    {
        #region VARIABLES
        //**********************VARIABLES**********************
        private string _ViewID;

        #endregion VARIABLES

        #region CLASS_CONTRUCTOR
        //***************CLASS_CONTRUCTOR***********************
        public ViewManagerViewIDAlreadyExistsException(string viewID)
            : base("", null) {
            ViewID = viewID;
        }
        public ViewManagerViewIDAlreadyExistsException(string viewID, Exception innerException)
            : base("", innerException) {
            ViewID = viewID;
        }

        public ViewManagerViewIDAlreadyExistsException(string viewID, string message, Exception innerException)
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
            // The ID can only be set through a constructor.
            private set {
                _ViewID = value;
            }
        }

        #endregion PROPERTIES



        #region PUBLIC_METHODS

        /// <summary>
        /// Adds the view ID as custom data to an ExceptionData built from this exception and
        /// returns that report's text.
        /// </summary>
        public override string ToString() {

            ExceptionData Ex = new ExceptionData(this);

            //Customized info to exception
            Ex.AddCustomData("ExceptionViewID" + ViewID);


            return Ex.ToString();
        }

        #endregion PUBLIC_METHODS


        /// <summary>
        /// LanguageManager is inherited from the base exception; the key lookup yields text without
        /// the ID.
        /// </summary>
        public override string ToUserText()
        {
            return LanguageManager["ExceptionViewIDAlreadyExists"];
        }
    }
}
