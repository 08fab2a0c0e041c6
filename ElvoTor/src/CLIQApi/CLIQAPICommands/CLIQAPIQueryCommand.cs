/*
 * Builds one request frame for the device and sends it over a serial port, returning the parsed
 * response. The constructor fills the header fields from the port, a rolling source id and the
 * command, then optionally replaces the data field with an AES or DES encrypted payload carrying a
 * MAC, and finally computes the checksum over the finished fields. GetBytes serialises the frame
 * as header, data and checksum. Send resolves the port through the service locator and holds a
 * static lock shared by every instance while it opens, writes, reads and closes the port.
 */
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using System;
using System.Text;

namespace ElvoTor.CLIQApi.CLIQAPICommands
{
    public class CLIQAPIQueryCommand
    {
        #region ICLIQAPICommand Members

        /// <summary>
        /// Highest counter value before GetNextSRC wraps it to 0, so OR-ing with 0x80 gives source
        /// ids 128 to 191.
        /// </summary>
        private const byte SRCMax = 63;
        /// <summary>
        /// Counter shared by every instance and guarded by s_lock. Because it starts at 0x80, the
        /// first call returns 128 and then resets the counter to 0, since 0x81 exceeds 63.
        /// </summary>
        private static byte s_nSRC = 0x80;

        public byte KEY { get; set; }
        public byte ADR { get; set; }
        public byte SRC { get; set; }
        public byte CMD { get; set; }
        public byte SLN { get; set; }
        public byte[] DTA { get; set; }
        public byte CKS { get; set; }

        private ICLIQAPIComPort iCLIQAPIComPort;
        /// <summary>
        /// Resolved from the service locator on first use and then cached for this instance. The
        /// settings and log manager properties below work the same way.
        /// </summary>
        private ICLIQAPIComPort ICLIQAPIComPort
        {
            get
            {
                if (this.iCLIQAPIComPort == null)
                    this.iCLIQAPIComPort = ServiceLocator.Current.GetService<ICLIQAPIComPort>();
                return this.iCLIQAPIComPort;
            }
        }

        private ICLIQAPISettings iCLIQAPISettings;
        private ICLIQAPISettings ICLIQAPISettings
        {
            get
            {
                if (this.iCLIQAPISettings == null)
                    this.iCLIQAPISettings = ServiceLocator.Current.GetService<ICLIQAPISettings>();
                return this.iCLIQAPISettings;
            }
        }

        private ILogManager iLogManager;
        private ILogManager ILogManager
        {
            get
            {
                if (this.iLogManager == null)
                    this.iLogManager = ServiceLocator.Current.GetService<ILogManager>();
                return this.iLogManager;
            }
        }

        /// <summary>
        /// Shared by Send and GetNextSRC. While another thread is inside Send, constructing a
        /// command waits for that send to finish.
        /// </summary>
        private static object s_lock = new object();

        public CLIQAPIQueryCommand(CLIQAPIPDPort pdPort, byte commandCode, byte[] command, ProtectedBytes encryptionKey = null)
        {
            // El primer byte (KEY) de una petición de comando a BRISANIA PD es sempre 130
            this.KEY = 0x82; //130 


            // per a PD, el SAD es el port en el que està connectat al PC
            this.ADR = this.GetAddressByPDPort(pdPort);

            // Per a les peticions realitzades des del PC el valor de SRC es un identificador entre 128 i 191
            this.SRC = this.GetNextSRC();

            this.CMD = commandCode;
            this.SLN = (byte)command.Length; //El quart byte (SLN) indica la quantitat de bytes que continè l'array DTA
            this.DTA = new byte[this.SLN]; //El número de bytes que ha de continenir l'array DTA ve donat a byte SLN d'una petició estàndard 
            Array.Copy(command, 0, this.DTA, 0, this.SLN);

            if (encryptionKey != null)
            {
                // Modificaciones para que funciones el cifrado AES
                if (this.ICLIQAPISettings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    // The MAC input is the 5-byte header followed by the plaintext data. SLN still
                    // holds the plaintext length at this point.
                    byte[] originalCommand = new byte[5 + this.DTA.Length];

                    originalCommand[0] = this.KEY;
                    originalCommand[1] = this.ADR;
                    originalCommand[2] = this.SRC;
                    originalCommand[3] = this.CMD;
                    originalCommand[4] = this.SLN;

                    //Copiem el camp de dades al array 
                    Array.Copy(this.DTA, 0, originalCommand, 5, this.DTA.Length);

                    byte[] firstEncryption = new CLIQAPIMACUtils().CalculateMACAES(originalCommand, encryptionKey);

                    // The plaintext data followed by its MAC is what gets encrypted. SLN is then
                    // set to the length of the ciphertext.
                    byte[] aes = new byte[this.DTA.Length + firstEncryption.Length];

                    Array.Copy(this.DTA, 0, aes, 0, this.DTA.Length);
                    Array.Copy(firstEncryption, 0, aes, this.DTA.Length, firstEncryption.Length);

                    byte[] encrypted = this.EncryptAES(aes, encryptionKey.GetData());

                    this.SLN = (byte)encrypted.Length;
                    this.DTA = encrypted;

                }
                // This is a separate if, not an else if. A settings value matching neither method
                // leaves DTA as plaintext.
                if (this.ICLIQAPISettings.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                {
                    byte[] encryptedData = new byte[0];

                    // An empty command keeps encryptedData empty. The frame then carries only the
                    // 5 MAC bytes and SLN becomes 5.
                    if (this.SLN > 0)
                    {
                        ArrayUtils utils = new ArrayUtils();
                        byte[] toEncrypt = utils.CloneArray(this.DTA);
                        encryptedData = this.EncryptDES(toEncrypt, encryptionKey.GetData());
                    }

                    // In DES mode SLN counts the encrypted data plus the 5 MAC bytes. This value
                    // already appears in the header the MAC is computed over.
                    this.SLN = (byte)(encryptedData.Length + 5);

                    byte[] cli = new byte[encryptedData.Length + 5];

                    cli[0] = this.KEY;
                    cli[1] = this.ADR;
                    cli[2] = this.SRC;
                    cli[3] = this.CMD;
                    cli[4] = this.SLN;

                    //Copiem el camp de dades al array 
                    Array.Copy(encryptedData, 0, cli, 5, encryptedData.Length);

                    byte[] des = new CLIQAPIMACUtils().CalculateMACDES(cli, encryptionKey);

                    //Acabem de fer la copia.
                    this.DTA = new byte[this.SLN];
                    Array.Copy(encryptedData, 0, this.DTA, 0, encryptedData.Length);
                    // Only the first 5 bytes of the DES MAC are appended after the ciphertext.
                    Array.Copy(des, 0, this.DTA, encryptedData.Length, 5);

                }
            }

            // This must run last, because encryption changes both SLN and DTA.
            this.CKS = this.GetNextCKS();
        }

        public CLIQAPIResponseCommand Send()
        {
            lock (s_lock)
            {
                ICLIQAPIComPort.OpenCommunication(this.ICLIQAPISettings.ComPort, this.ICLIQAPISettings.ComSpeed);

                try
                {
                    // With a single attempt, a failed SendCommand or a retryable non-InProgress
                    // result ends the loop and is reported as NumberOfAttemptsReached.
                    Int32 intentosMaximo = 1;
                    CLIQAPIResponseCommand response = null;

                    int intentos = 0;

                    for (intentos = 0; intentos < intentosMaximo; intentos++)
                    {
                        if (ICLIQAPIComPort.SendCommand(this) != CLIQAPIError.OK)
                            continue;

                        CLIQAPIError responseError;

                        // Only InProgress makes it read again. OK results and non-retryable errors
                        // are returned as they are.
                        do
                        {
                            response = this.ICLIQAPIComPort.ReadResponse(this);
                            if (response.Result == CLIQAPIError.OK)
                                return response;
                            else if (!this.IsRetryableError(response.Result))
                            {
                                return response;
                            }

                            responseError = response.Result;
                        }
                        while (responseError == CLIQAPIError.InProgress);
                    }

                    if (intentos >= intentosMaximo)
                        return new CLIQAPIResponseCommand(CLIQAPIError.NumberOfAttemptsReached);
                    else
                        return response;
                }
                finally
                {
                    ICLIQAPIComPort.CloseCommunication();
                }
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("[KEY:{0}]", this.KEY);
            sb.AppendFormat("[ADR:{0}]", this.ADR);
            sb.AppendFormat("[SRC:{0}]", this.SRC);
            sb.AppendFormat("[CMD:{0}]", this.CMD);
            sb.AppendFormat("[SLN:{0}]", this.SLN);

            sb.AppendFormat("[DTA:");

            int tamanyo = this.DTA.Length;

            for (int i = 0; i < tamanyo; i++)
            {
                // Bytes are written in decimal with no separator. For example, 1 followed by 23
                // prints as "123".
                sb.AppendFormat("{0}", this.DTA[i]);
            }

            sb.AppendFormat("][CKS:{0}]", this.CKS);

            return sb.ToString();
        }

        public byte[] GetBytes()
        {
            // The frame is 5 header bytes, then DTA, then CKS. Copying SLN bytes relies on SLN
            // equalling DTA.Length, which the constructor keeps true.
            byte[] bytes = new byte[6 + this.DTA.Length];

            bytes[0] = this.KEY;
            bytes[1] = this.ADR;
            bytes[2] = this.SRC;
            bytes[3] = this.CMD;
            bytes[4] = this.SLN;
            Array.Copy(this.DTA, 0, bytes, 5, this.SLN);
            bytes[bytes.Length - 1] = this.CKS;

            return bytes;
        }

        #endregion ICLIQAPICommand Members

        #region Private Methodss

        private byte GetAddressByPDPort(CLIQAPIPDPort pb)
        {
            switch (pb)
            {
                case CLIQAPIPDPort.SystemKey:
                    return 32; //Reader, tb utilitzem aquest
                case CLIQAPIPDPort.Key:
                    return 64; //Reader
                case CLIQAPIPDPort.Cylinder:
                    return 96; //Port
                case CLIQAPIPDPort.PD:
                    return 160; //PD 
                // Any other port value gives address 0.
                default:
                    return 0;
            }
        }

        private byte GetNextSRC()
        {
            lock (s_lock)
            {
                // s_nSRC is read, advanced and wrapped under the lock, so concurrent constructors
                // get distinct consecutive ids until it wraps after 64 values.
                byte src = (byte)(0x80 | s_nSRC); //0x80 --> Ha de tenir el bit 7 a 1, aquest s_nSRC va de 0 a 63. Ara estará entre 128 - 191.
                s_nSRC++;
                if (s_nSRC > SRCMax)
                {
                    s_nSRC = 0;
                }

                return src;
            }
        }

        private byte GetNextCKS()
        {
            int suma = KEY + ADR + SRC + CMD + SLN;

            if (this.SLN > 0)
            {
                for (int i = 0; i < SLN; i++)
                {
                    suma = suma + this.DTA[i];
                }
            }

            // This makes the sum of every frame byte plus CKS a multiple of 256. For example, a
            // sum of 300 gives 300 % 256 = 44 and CKS = 212, and 300 + 212 = 512. When the sum is
            // already a multiple of 256, the cast turns 256 into 0.
            return (byte)(256 - (suma % 256));
        }

        /// <summary>
        /// Comprobación de error recuperable
        /// 
        /// -500 Error in progress
        ///  -503 TimeOut receiveing response / TimeOut Receiving Response
        ///  -504 Wrong key in response / Wrong Key In Response
        ///  -505 Wrong address in response / Wrong Address In Response
        ///  -509 Wrong Data Length In Response / Wrong Data Length In Response
        ///  -511 TimeOut sending the frame / TimeOut While Sending
        ///  -513 Wrong key in command / Wrong Key In Command
        ///  -516 Wrong checksum in command / Wrong Checksum In Command
        ///  -200 Other reader in progress
        /// </summary>
        private bool IsRetryableError(CLIQAPIError error)
        {
            if (error == CLIQAPIError.InProgress)
            {
                return true;
            }
            else
            {
                // Any error not listed here, including OK, returns false.
                switch (error)
                {
                    case CLIQAPIError.ACKError_AnotherCommandInProgress:
                    case CLIQAPIError.ACKError_TimeOutReceivingResponse:
                    case CLIQAPIError.ACKError_WrongKeyInResponse:
                    case CLIQAPIError.ACKError_WrongAddressInResponse:
                    case CLIQAPIError.ACKError_WrongDataLengthInResponse:
                    case CLIQAPIError.ACKError_TimeOutWhileSending:
                    case CLIQAPIError.ACKError_WrongKeyInCommand:
                    case CLIQAPIError.ACKError_WrongChecksumInCommand:
                    case CLIQAPIError.ComPortNotOpened:
                    case CLIQAPIError.ReceivingTimeout:
                    case CLIQAPIError.ComPortSendingTimeOut:
                        return true;
                }
            }

            return false;
        }

        #endregion Private Methodss

        #region Private Encryption Methods

        /// <summary>
        /// The first 8 data bytes go into the second half of a 16-byte block whose first half is
        /// random, and byte 7 is overwritten with the padding count. That block is encrypted with
        /// ECB, and the result serves both as the first output block and as the CBC initial vector
        /// for the remaining data.
        /// </summary>
        private byte[] EncryptAES(byte[] data, byte[] secretKey)
        {
            byte[] initialVector = new CLIQAPIRandomKeyGenerator().GenerateRandomKey(16);

            int dataLen = data.Length - 8;
            // The padding needed to fill the last 16-byte block, with 0 when the length already
            // fits. For example, 20 data bytes give dataLen 12 and padding 4.
            int paddnig = 16 - dataLen % 16;

            if (paddnig == 16)
            {
                paddnig = 0;
            }

            int totalLength = 8;

            initialVector[7] = (byte)paddnig;
            Array.Copy(data, 0, initialVector, 8, 8);

            CLIQAPIEncrypter encypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.ECB, secretKey);
            byte[] encryptedIV = encypter.Encrypt(initialVector);

            // With 8 or fewer data bytes, only the encrypted 16-byte initial block is returned.
            if (dataLen > 0)
            {
                byte[] paddingDataBuffer = new byte[16];

                if (data.Length > 8)
                {
                    // Up to 16 bytes after the first 8 fill a zeroed block. For example, with 20
                    // bytes, 12 are copied, totalLength becomes 20 and dataLen becomes 0, so a
                    // single zero-padded block is encrypted and the output is 32 bytes.
                    int copyMaxLength = data.Length - 8;
                    if (copyMaxLength > 16)
                    {
                        copyMaxLength = 16;
                    }
                    Array.Copy(data, 8, paddingDataBuffer, 0, copyMaxLength);
                    totalLength = totalLength + copyMaxLength;
                    dataLen = dataLen - copyMaxLength;
                }

                encypter.SetMode(CLIQAPIEncryptionMode.CBC);
                encypter.SetInitialVector(encryptedIV);

                byte[] chunkxData = new byte[2000];

                Array.Copy(paddingDataBuffer, 0, chunkxData, 0, 16);
                // Whatever remains after the first CBC block follows it, starting at offset
                // totalLength of the input.
                Array.Copy(data, totalLength, chunkxData, 16, dataLen);

                byte[] toEncrypt = new byte[16 + dataLen];

                Array.Copy(chunkxData, 0, toEncrypt, 0, 16 + dataLen);

                byte[] encrypted = encypter.Encrypt(toEncrypt);

                byte[] finalEncriptedData = new byte[16 + encrypted.Length];

                Array.Copy(encryptedIV, 0, finalEncriptedData, 0, 16);
                Array.Copy(encrypted, 0, finalEncriptedData, 16, encrypted.Length);

                return finalEncriptedData;
            }
            else
            {
                return encryptedIV;
            }
        }

        /// <summary>
        /// Reverses the whole byte order, encrypts, then reverses the bytes within each 8-byte
        /// block of the result. It works on a clone, so the caller's array is not handed to the
        /// reversal.
        /// </summary>
        private byte[] EncryptDES(byte[] data, byte[] secretKey)
        {
            CLIQAPIUtils utils = new CLIQAPIUtils();
            ArrayUtils arrayUtils = new ArrayUtils();

            var newData = arrayUtils.CloneArray(data);

            byte[] reversedToEncrypt = utils.ReverseBytes(newData);
            byte[] encrypted = utils.EncryptBRISANIA(secretKey, reversedToEncrypt);
            return utils.BRISANIAReverseBytesInBlocks(encrypted, encrypted.Length, 8);
        }

        #endregion
    }
}
