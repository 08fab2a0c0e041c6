/*
 * Carries the outcome of one validation check: success with an empty message, or failure with the
 * message given to the constructor. Both properties have private setters, so a result cannot
 * change after it is built.
 */
namespace ElvoTor.DataModel.Validators.DataModel
{
    public class CustomValidationResult
    {
        #region Fields

        private bool _validated;
        private string _validationErrorMessage;

        #endregion

        #region Constructors

        public CustomValidationResult()
        {
            Validated = true;
            ValidationErrorMessage = "";
        }

        /// <summary>
        /// Any message, including null or empty, marks the result as failed.
        /// </summary>
        public CustomValidationResult(string validationErrorMessage)
        {
            Validated = false;
            ValidationErrorMessage = validationErrorMessage;
        }

        #endregion

        #region Properties

        public bool Validated
        {
            get { return _validated; }
            private set { _validated = value; }
        }

        public string ValidationErrorMessage
        {
            get { return _validationErrorMessage; }
            private set { _validationErrorMessage = value; }
        }

        #endregion

    }
}
