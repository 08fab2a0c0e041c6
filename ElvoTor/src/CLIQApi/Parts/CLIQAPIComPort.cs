using System;
using System.IO;
using System.IO.Ports;
using ElvoTor.CLIQApi.CLIQAPICommands;
using ElvoTor.CLIQApi.Exceptions.Communication;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// Serial link to the local programming device. A reply frame is KEY, ADR, SRC, ACK, SLN,
    /// SLN data bytes and CKS; its ACK becomes the result: Executed, NoChange and the download
    /// replies are OK, InProgress is InProgress and an error ACK is 10000 plus the ACK.
    /// </summary>
    public class CLIQAPIComPort : CLIQAPIBase, ICLIQAPIComPort
    {
        private const int ReadTimeout = 5000;
        private const int WriteTimeout = 2000;

        private SerialPort serialPort;

        public CLIQAPIComPort()
        {
        }

        public void OpenCommunication(int comPort, int comSpeed)
        {
            try
            {
                this.serialPort = new SerialPort("COM" + comPort, comSpeed, Parity.None, 8, StopBits.One)
                {
                    ReadTimeout = ReadTimeout,
                    WriteTimeout = WriteTimeout
                };
                this.serialPort.Open();
            }
            catch (UnauthorizedAccessException ex)
            {
                this.serialPort = null;
                throw new CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(comPort, comSpeed, ex);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is IOException || ex is InvalidOperationException)
            {
                this.serialPort = null;
                throw new CLIQAPICommunicationComPortOrSpeedNotValidException(comPort, comSpeed, ex);
            }
        }

        public void CloseCommunication()
        {
            if (this.serialPort != null)
            {
                try
                {
                    this.serialPort.Close();
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex);
                }
                this.serialPort = null;
            }
        }

        public CLIQAPIError SendCommand(CLIQAPIQueryCommand query)
        {
            if (this.serialPort == null || !this.serialPort.IsOpen)
            {
                return CLIQAPIError.ComPortNotOpened;
            }

            try
            {
                byte[] bytes = query.GetBytes();
                this.serialPort.DiscardInBuffer();
                this.serialPort.Write(bytes, 0, bytes.Length);
                return CLIQAPIError.OK;
            }
            catch (TimeoutException)
            {
                return CLIQAPIError.ComPortSendingTimeOut;
            }
        }

        public CLIQAPIResponseCommand ReadResponse(CLIQAPIQueryCommand query)
        {
            if (this.serialPort == null || !this.serialPort.IsOpen)
            {
                return new CLIQAPIResponseCommand(CLIQAPIError.ComPortNotOpened);
            }

            try
            {
                var response = new CLIQAPIResponseCommand();
                response.KEY = this.ReadByte();
                if (response.KEY != CLIQAPIResponseCommand.ValidKEY)
                {
                    return new CLIQAPIResponseCommand(CLIQAPIError.ReceivedWrongCommandKey);
                }
                response.ADR = this.ReadByte();
                response.SRC = this.ReadByte();
                response.ACK = (CLIQAPIResponseACK)this.ReadByte();
                response.SLN = this.ReadByte();
                response.DTA = new byte[response.SLN];
                for (int i = 0; i < response.SLN; i++)
                {
                    response.DTA[i] = this.ReadByte();
                }
                response.CKS = this.ReadByte();

                if (!response.CheckResponseCKS())
                {
                    response.Result = CLIQAPIError.ReceivedChecksumError;
                }
                else if (response.ADR != query.ADR)
                {
                    response.Result = CLIQAPIError.ReceivedWrongCommandAddress;
                }
                else if (!response.CheckResponseSRC(query))
                {
                    response.Result = CLIQAPIError.ReceivedWrongCommandMark;
                }
                else
                {
                    response.Result = this.GetResult(response.ACK);
                }
                return response;
            }
            catch (TimeoutException)
            {
                return new CLIQAPIResponseCommand(CLIQAPIError.ReceivingTimeout);
            }
        }

        private byte ReadByte()
        {
            return (byte)this.serialPort.ReadByte();
        }

        private CLIQAPIError GetResult(CLIQAPIResponseACK ack)
        {
            switch (ack)
            {
                case CLIQAPIResponseACK.None:
                case CLIQAPIResponseACK.Downloaded:
                case CLIQAPIResponseACK.Active:
                case CLIQAPIResponseACK.Uploaded:
                case CLIQAPIResponseACK.Executed:
                case CLIQAPIResponseACK.NoChange:
                    return CLIQAPIError.OK;
                case CLIQAPIResponseACK.InProgress:
                    return CLIQAPIError.InProgress;
                case CLIQAPIResponseACK.InSequence:
                    return CLIQAPIError.InSequence;
                default:
                    return (CLIQAPIError)(10000 + (int)ack);
            }
        }
    }
}
