using System;
using System.IO.Ports;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// Finds the local programming device: it answers when it returns its identity on the PD
    /// port.
    /// </summary>
    public class CLIQAPILocalPD : CLIQAPIBase, ICLIQAPILocalPD
    {
        /// <summary>
        /// Speeds tried for each serial port, first the current PD generation's.
        /// </summary>
        private static readonly int[] ComSpeeds = { 115200, 9600 };

        private ICLIQAPISettings _CLIQApiSettings;

        public CLIQAPILocalPD()
        {
        }

        private ICLIQAPISettings CLIQApiSettings =>
            this._CLIQApiSettings
            ?? (this._CLIQApiSettings = ServiceLocator.Current.GetService<ICLIQAPISettings>());

        public bool CheckLocalPDCommunication()
        {
            if (this.CLIQApiSettings.ComPort <= 0 || this.CLIQApiSettings.ComSpeed <= 0)
            {
                return false;
            }

            try
            {
                ServiceLocator.Current.GetService<ICLIQAPIInformation>().ReadElementIdentity(CLIQAPIPDPort.PD);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Tries every serial port at each speed and returns the first that answers, or null.
        /// The port settings are left as they were.
        /// </summary>
        public CLIQAPIAutodetectedLocalPDInformation AutodetectLocalPD()
        {
            int comPort = this.CLIQApiSettings.ComPort;
            int comSpeed = this.CLIQApiSettings.ComSpeed;

            try
            {
                foreach (string portName in SerialPort.GetPortNames())
                {
                    if (!portName.StartsWith("COM", StringComparison.OrdinalIgnoreCase)
                        || !int.TryParse(portName.Substring(3), out int portNumber))
                    {
                        continue;
                    }

                    foreach (int speed in ComSpeeds)
                    {
                        this.CLIQApiSettings.ComPort = portNumber;
                        this.CLIQApiSettings.ComSpeed = speed;
                        if (this.CheckLocalPDCommunication())
                        {
                            return new CLIQAPIAutodetectedLocalPDInformation() { ComPortNumber = portNumber, ComPortSpeed = speed };
                        }
                    }
                }
                return null;
            }
            finally
            {
                this.CLIQApiSettings.ComPort = comPort;
                this.CLIQApiSettings.ComSpeed = comSpeed;
            }
        }
    }
}
