/*
 * Exception raised for an invalid COM port or speed, which keeps both values as read-only
 * properties. The base message is empty unless one is passed in. ToUserText gives the localized
 * text stored under a fixed key, and ToString adds the port and speed to the standard exception
 * data.
 */
using ElvoTor.CLIQApi.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.CLIQApi.Exceptions.Communication
{
    public class CLIQAPICommunicationComPortOrSpeedNotValidException : CLIQAPIBaseException
    {
        #region Constructors

        public CLIQAPICommunicationComPortOrSpeedNotValidException(int comPort, int comSpeed)
            : base(String.Empty, null)
        {
            this.ComPort = comPort;
            this.ComSpeed = comSpeed;
        }

        public CLIQAPICommunicationComPortOrSpeedNotValidException(int comPort, int comSpeed, Exception innerException)
            : base(String.Empty, innerException)
        {
            this.ComPort = comPort;
            this.ComSpeed = comSpeed;
        }

        public CLIQAPICommunicationComPortOrSpeedNotValidException(int comPort, int comSpeed, String message, Exception innerException)
            : base(message, innerException)
        {
            this.ComPort = comPort;
            this.ComSpeed = comSpeed;
        }

        #endregion Constructors

        #region Attributes

        public int ComPort { get; private set; }
        public int ComSpeed { get; private set; }

        #endregion Attributes

        #region ExceptionBase methods

        public override string ToUserText()
        {
            return this.LanguageManager["COMPORT_NOT_VALID_EXCEPTION_MESSAGE"];
        }

        #endregion ExceptionBase methods

        #region Object methods

        public override string ToString()
        {
            ExceptionData exceptionData = new ExceptionData(this);

            // Label and value are joined without a separator. For example, port 3 gives
            // "ComPort3".
            exceptionData.AddCustomData("ComPort" + this.ComPort);
            exceptionData.AddCustomData("ComSpeed" + this.ComSpeed);

            return exceptionData.ToString();
        }

        #endregion Object methods
    }
}
