/*
 * Exception for a device error code that has no more specific exception, keeping the numeric code
 * for both the diagnostic ToString and the localized user text.
 */
using ElvoTor.CLIQApi.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CLIQApi.Exceptions.General
{
    /// <summary>
    /// CLIQ API device unknown error exception
    /// </summary>
    public class CLIQAPIUnknownErrorException : CLIQAPIBaseException
    {
        #region Constructors

        public CLIQAPIUnknownErrorException(int errorCode) : base("", null)
        {
            this.ErrorCode = errorCode;
        }

        public CLIQAPIUnknownErrorException(int errorCode, Exception innerException)
            : base("", innerException)
        {
            this.ErrorCode = errorCode;
        }

        public CLIQAPIUnknownErrorException(int errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            this.ErrorCode = errorCode;
        }

        #endregion

        #region Private Attributes

        private int m_iErrorCode;

        #endregion

        #region Properties

        public int ErrorCode
        {
            get
            {
                return m_iErrorCode;
            }

            // Unlike the port exception's properties, this setter is public, so the code can
            // change after construction and both texts follow the new value.
            set
            {
                m_iErrorCode = value;
            }
        }

        #endregion

        #region Public Methods
        public override string ToString()
        {
            ExceptionData errorData = new ExceptionData(this);
            errorData.AddCustomData("ErrorCode: " + ErrorCode.ToString());
            return errorData.ToString();
        }

        /// <summary>
        /// The looked-up text is used as a format string with ErrorCode as argument zero, so a {0}
        /// in it becomes the code, for example 42.
        /// </summary>
        public override string ToUserText()
        {
            return string.Format(LanguageManager[Language.API_DEVICE_GENERAL_ERROR_1], ErrorCode );
        }
        #endregion
    }
}
