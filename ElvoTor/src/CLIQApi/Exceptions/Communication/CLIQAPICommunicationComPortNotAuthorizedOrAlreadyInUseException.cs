/*
 * Exception raised when a serial port cannot be opened because it is not authorized or is already
 * in use. It carries the port number and speed, so ToString can log them, while ToUserText shows a
 * localized message without them.
 */
using ElvoTor.CLIQApi.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CLIQApi.Exceptions.Communication
{
    /// <summary>
    /// CLIQ API device is not authorized or in use by other application exception
    /// </summary>
    public class CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException : CLIQAPIBaseException
    {
        #region Constructors

        /// <summary>
        /// The message is empty and there is no inner exception; port and speed are stored through
        /// the private setters.
        /// </summary>
        public CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(int comPort, int comSpeed) : base("", null)
        {
            this.ComPort = comPort;
            this.ComSpeed = comSpeed;
        }

        /// <summary>
        /// Keeps the underlying failure as the inner exception, with an empty message.
        /// </summary>
        public CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(int comPort, int comSpeed, Exception innerException)
            : base("", innerException)
        {
            this.ComPort = comPort;
            this.ComSpeed = comSpeed;
        }

        public CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(int comPort, int comSpeed, string message, Exception innerException)
            : base(message, innerException)
        {
            this.ComPort = comPort;
            this.ComSpeed = comSpeed;
        }

        #endregion

        #region Private Attributes

        private int m_iComPort;
        private int m_iComSpeed;

        #endregion

        #region Properties

        /// <summary>
        /// Only the constructors set this, so the reported port is always the one passed when the
        /// exception was created.
        /// </summary>
        public int ComPort
        {
            get
            {
                return m_iComPort;
            }

            private set
            {
                m_iComPort = value;
            }
        }

        public int ComSpeed
        {
            get
            {
                return m_iComSpeed;
            }

            private set
            {
                m_iComSpeed = value;
            }
        }

        #endregion

        #region Public Methods

        public override string ToUserText()
        {
            return LanguageManager[Language.API_DEVICE_NOT_AUTHORIZED_OR_IN_USE_1];
        }

        /// <summary>
        /// Builds the diagnostic text from ExceptionData for this exception plus two custom
        /// entries; for port 3 at 9600 they read "Port: 3" and "Speed: 9600".
        /// </summary>
        public override string ToString()
        {
            ExceptionData errorData = new ExceptionData(this);
            errorData.AddCustomData("Port: " + ComPort.ToString());
            errorData.AddCustomData("Speed: " + ComSpeed.ToString());
            return errorData.ToString();
        }
        #endregion
    }
}
