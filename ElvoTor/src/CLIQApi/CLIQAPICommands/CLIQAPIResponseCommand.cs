/*
 * Holds one response frame from the CLIQ API, made of the header bytes, the data bytes and a
 * checksum, and provides the checks and decryption a command runs on it after sending a query. The
 * schedule read command, for example, calls Result.ThrowException and then CheckDataLength on the
 * response. Decryption chooses AES or DES from settings resolved through the service locator. Both
 * paths verify a MAC, then replace DTA with the plain data, and the AES path also rewrites SLN.
 * The decrypt methods overwrite DTA in place, so running one a second time would treat the plain
 * data as ciphertext.
 */
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using System;
using System.Text;

namespace ElvoTor.CLIQApi.CLIQAPICommands
{
    public class CLIQAPIResponseCommand
    {
        #region Constants

        public const byte ValidKEY = 132;

        #endregion

        #region Private Fields

        /// <summary>
        /// Cached by the CLIQAPISettings property so the service locator is queried only until it
        /// returns a non-null instance.
        /// </summary>
        private ICLIQAPISettings _CLIQAPISettings;

        #endregion

        #region Constructors

        /// <summary>
        /// Without an explicit result, a response counts as successful.
        /// </summary>
        public CLIQAPIResponseCommand()
        {
            Result = CLIQAPIError.OK;
        }

        public CLIQAPIResponseCommand(CLIQAPIError result)
        {
            Result = result;
        }

        #endregion

        #region Public Properties

        public CLIQAPIError Result { get; set; }

        public byte KEY { get; set; }

        public byte ADR { get; set; }

        public byte SRC { get; set; }

        /// <summary>
        /// Cast to a byte wherever it takes part in the checksum, the MAC header or ToString.
        /// </summary>
        public CLIQAPIResponseACK ACK { get; set; }

        /// <summary>
        /// Number of DTA bytes that CheckResponseCKS adds up and the fifth byte of every MAC
        /// header; DecryptAES overwrites it with the plain data length.
        /// </summary>
        public byte SLN { get; set; }

        /// <summary>
        /// Holds the raw bytes as received until Decrypt or DecryptForRemotePDAuditTail replaces
        /// them with the decrypted payload.
        /// </summary>
        public byte[] DTA { get; set; }

        /// <summary>
        /// Chosen so that the header bytes, the first SLN data bytes and this byte add up to a
        /// multiple of 256.
        /// </summary>
        public byte CKS { get; set; }

        #endregion

        #region Private Properties

        private ICLIQAPISettings CLIQAPISettings
        {
            get
            {
                // A null result is not cached, so the lookup is repeated on the next access.
                if (_CLIQAPISettings == null)
                {
                    _CLIQAPISettings = ServiceLocator.Current.GetService<ICLIQAPISettings>();
                }
                return _CLIQAPISettings;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds every header byte, CKS and the first SLN data bytes in an int, so the sum cannot
        /// overflow, and then tests the low eight bits. For example, KEY 0x10, ADR 0x01, SRC 0x02,
        /// ACK 0, SLN 1, DTA[0] 0x05 add up to 24, so only a CKS of 232 gives 256 and passes.
        /// </summary>
        public bool CheckResponseCKS()
        {
            int Sum = KEY + ADR + SRC + (byte)ACK + SLN + CKS;

            if (SLN > 0)
            {
                // DTA must hold at least SLN bytes; a shorter array throws
                // IndexOutOfRangeException here.
                for (int I = 0; I < SLN; I++)
                {
                    Sum += DTA[I];
                }
            }

            return Sum % 256 == 0;
        }

        /// <summary>
        /// Checks response source by removing access right (A) and CRC (c) Data
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public bool CheckResponseSRC(CLIQAPIQueryCommand query)
        {
            // Only the low five bits of each SRC take part, so 0xE3 in the query and 0x03 in the
            // response both give 3 and match.
            int queryBusAddress = query.SRC & 0b00011111;
            int responseBusAddress = SRC & 0b00011111;

            return queryBusAddress == responseBusAddress;
        }

        /// <summary>
        /// Compares against the actual DTA array length, not SLN. Called with no lengths, it always
        /// throws; duplicate lengths are harmless.
        /// </summary>
        public void CheckDataLength(params int[] allowedLengths)
        {
            foreach (int length in allowedLengths)
            {
                if (length == DTA.Length)
                {
                    return;
                }
            }
            throw new CLIQAPIQueryAndResponseResponseDataLengthNotValidException();
        }

        /// <summary>
        /// Decrypts DTA with the session key. When the configured method is neither AES nor DES,
        /// DTA is left untouched.
        /// </summary>
        public void Decrypt(ProtectedBytes decryptionKey)
        {
            if (CLIQAPISettings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                DecryptAES(DTA, decryptionKey);
            }
            if (CLIQAPISettings.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
            {
                DecryptDES(DTA, decryptionKey);
            }
        }

        /// <summary>
        /// Differs from Decrypt only on the DES path, which uses the remote audit trail decryption;
        /// the AES path is the same.
        /// </summary>
        public void DecryptForRemotePDAuditTail(ProtectedBytes decryptionKey)
        {
            if (CLIQAPISettings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                DecryptAES(DTA, decryptionKey);
            }
            if (CLIQAPISettings.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
            {
                DecryptDESRemoteAuditTrailTail(DTA, decryptionKey);
            }
        }

        /// <summary>
        /// Treats the last five bytes of data as the MAC. It recomputes the MAC over the five
        /// header bytes followed by the rest of the data, throws on a mismatch, and on success
        /// drops the last five bytes of DTA. Data must hold at least five bytes.
        /// </summary>
        public void VeryfyMACDES(byte[] data, ProtectedBytes key)
        {
            ArrayUtils utils = new ArrayUtils();
            byte[] mac = utils.Slice(data, data.Length - 5, 5);
            byte[] dataForMAC = utils.Slice(data, 0, data.Length - 5);
            // For a 21-byte data block, 16 bytes remain after the MAC and the header buffer is 21
            // bytes long: 5 header bytes plus those 16.
            byte[] headerForMac = new byte[dataForMAC.Length + 5];

            headerForMac[0] = KEY;
            headerForMac[1] = ADR;
            headerForMac[2] = SRC;
            headerForMac[3] = (byte)ACK;
            // SLN here still counts the MAC bytes, because this runs before DTA is shortened.
            headerForMac[4] = SLN;

            Array.Copy(dataForMAC, 0, headerForMac, 5, dataForMAC.Length);
            byte[] calcMac = new CLIQAPIMACUtils().CalculateMACDES(headerForMac, key);
            CLIQAPIMACUtils macUtil = new CLIQAPIMACUtils();

            // The MAC is checked before DTA is trimmed. A failure therefore leaves the response
            // unchanged.
            if (!macUtil.ValidateMAC(mac, calcMac))
            {
                throw new Exception("Invalid mac");
            }


            // The trim applies to DTA rather than to the data argument; the callers in this class
            // pass DTA itself, so both refer to the same bytes.
            byte[] newData = utils.CloneArray(DTA);
            Array.Resize(ref newData, DTA.Length - 5);
            DTA = newData;
        }


        /// <summary>
        /// The output starts with ", ". ACK is printed in decimal while the other bytes are printed
        /// in hex. DTA must not be null here.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(", KEY = 0x{0:X2}", KEY);
            sb.AppendFormat(", ADR = 0x{0:X2}", ADR);
            sb.AppendFormat(", SRC = 0x{0:X2}", SRC);
            sb.AppendFormat(", ACK = {0}", (byte)ACK);
            sb.AppendFormat(", SLN = 0x{0:X2}", SLN);
            sb.AppendFormat(", DTA = ");
            for (int i = 0; i < DTA.Length; i++)
            {
                sb.AppendFormat("0x{0:X2} ", DTA[i]);
            }
            sb.AppendFormat(".CKS = 0x{0:X2}", CKS);
            return sb.ToString();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Decrypts the first 16-byte block on its own. From it, byte 7 is kept as the number of
        /// trailing bytes after the MAC, and bytes 8 to 15 are kept as the first eight payload
        /// bytes. The remaining blocks are decrypted in CBC mode chained from the first ciphertext
        /// block. The joined result is laid out as payload, an 8-byte MAC, then those trailing
        /// bytes. DTA must hold at least 16 bytes.
        /// </summary>
        private void DecryptAES(byte[] tail, ProtectedBytes decryptionKey)
        {
            byte[] CountTailLength = new byte[8];
            CLIQAPIEncrypter Decrypter1 = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, decryptionKey.GetData());
            byte[] tailFirst16 = new byte[16];
            Array.Copy(tail, 0, tailFirst16, 0, 16);
            byte[] decryptedFirst16 = Decrypter1.Decrypt(tailFirst16);
            int CountTailLengthStart = decryptedFirst16[7];

            int DataCount = 0;
            Array.Copy(decryptedFirst16, 8, CountTailLength, 0, 8);
            DataCount += 8;

            // CBC chaining needs the previous ciphertext block as the IV, so the second call
            // continues the stream where the first one ended.
            Decrypter1.SetInitialVector(tailFirst16);
            byte[] decryptedRest = new byte[0];
            if (tail.Length > 16)
            {
                //Decrypt rest with new Initial Vector from before
                byte[] arraytoDecrypt = new byte[DTA.Length - 16];
                // Reads from DTA rather than tail; Decrypt passes DTA as tail, so both are the
                // same array.
                Array.Copy(DTA, 16, arraytoDecrypt, 0, arraytoDecrypt.Length);
                decryptedRest = Decrypter1.Decrypt(arraytoDecrypt);
                DataCount += decryptedRest.Length;
            }

            //Connect full tail
            byte[] completTail = new byte[8 + decryptedRest.Length];
            // Bytes 0 to 7 of the first decrypted block are not kept; only byte 7 is used, as the
            // trailing count.
            Array.Copy(CountTailLength, 0, completTail, 0, 8);
            Array.Copy(decryptedRest, 0, completTail, 8, decryptedRest.Length);

            byte[] MAC = new byte[8];
            // Example: for 32 input bytes with a trailing count of 4, the joined tail is 8 + 16 =
            // 24 bytes. The MAC is then bytes 12 to 19, and the payload is bytes 0 to 11.
            Array.Copy(completTail, completTail.Length - 8 - CountTailLengthStart, MAC, 0, 8);

            int Len = completTail.Length - 8 - CountTailLengthStart;

            // SLN is updated before the MAC header is built, because the MAC covers the plain
            // payload length, not the received length.
            SLN = (byte)Len; //Update SLN
            DTA = new byte[Len];

            Array.Copy(completTail, DTA, Len);

            byte[] headerPlusData = new byte[5 + Len];
            headerPlusData[0] = KEY;
            headerPlusData[1] = ADR;
            headerPlusData[2] = SRC;
            headerPlusData[3] = (byte)ACK;
            headerPlusData[4] = SLN;
            Array.Copy(DTA, 0, headerPlusData, 5, SLN);


            // DTA and SLN have already been replaced at this point, so a MAC failure throws with
            // the response holding the decrypted payload.
            VaridfyMACAES(headerPlusData, MAC, decryptionKey);

        }

        /// <summary>
        /// Recomputes the AES MAC over the header and payload and throws an Exception with an empty
        /// message when it does not match the MAC taken from the tail.
        /// </summary>
        private void VaridfyMACAES(byte[] Data, byte[] MACToCompare, ProtectedBytes key)
        {
            CLIQAPIMACUtils MACUtils = new CLIQAPIMACUtils();

            byte[] CalcMAC = MACUtils.CalculateMACAES(Data, key);

            if (!MACUtils.ValidateMAC(MACToCompare, CalcMAC))
            {
                //Invalid MAC therror(MAC from tail dosnt match cal)
                throw new Exception("");
            }
        }

        /// <summary>
        /// Verifies and strips the MAC before decrypting, so the MAC is checked over the encrypted
        /// bytes.
        /// </summary>
        private void DecryptDES(byte[] originalData, ProtectedBytes decryptionKey)
        {
            VeryfyMACDES(originalData, decryptionKey);
            ArrayUtils utils = new ArrayUtils();

            //copy data into new array
            byte[] DataCopy = new byte[DTA.Length];
            utils.CopyArrayIntoArray(DTA, 0, ref DataCopy, 0, DTA.Length);

            //Reverse
            CLIQAPIUtils Utils = new CLIQAPIUtils();
            // Works on a copy, so the array just produced by VeryfyMACDES is not passed on
            // directly.
            byte[] ReverseHex = Utils.CLIQReverseBytesInBlocks(DataCopy, DataCopy.Length, 8);

            //Decrypt 
            byte[] data = Utils.DecryptCLIQ(decryptionKey.GetData(), ReverseHex);

            // DTA becomes whatever DecryptCLIQ returns, and SLN is not changed.
            DTA = data;
        }

        /// <summary>
        /// Same sequence as DecryptDES, but the final step uses DecryptCLIQForRemoteAuditTrail.
        /// </summary>
        private void DecryptDESRemoteAuditTrailTail(byte[] originalData, ProtectedBytes decryptionKey)

        {

            VeryfyMACDES(originalData, decryptionKey);

            ArrayUtils utils = new ArrayUtils();



            //copy data into new array

            byte[] DataCopy = new byte[DTA.Length];

            utils.CopyArrayIntoArray(DTA, 0, ref DataCopy, 0, DTA.Length);



            //Reverse

            CLIQAPIUtils Utils = new CLIQAPIUtils();

            byte[] ReverseHex = Utils.CLIQReverseBytesInBlocks(DataCopy, DataCopy.Length, 8);



            //Decrypt 

            byte[] data = Utils.DecryptCLIQForRemoteAuditTrail(decryptionKey.GetData(), ReverseHex);



            // DTA is replaced by the audit trail decryption result.
            DTA = data;

        }

        private byte[] DESReverseBytesInBytes(byte[] ByteArrayToReverse)
        {
            ArrayUtils utils = new ArrayUtils();
            byte[] ReverseArray = new byte[ByteArrayToReverse.Length];
            for (int i = 0; i < (ByteArrayToReverse.Length / 8); i++)
            {
                int start = 8 * i;
                byte[] ByteToRevers = new byte[8];
                utils.CopyArrayIntoArray(ByteArrayToReverse, start, ref ByteToRevers, 0, 8);
                for (int j = 0; j < 8; j++)
                {
                    ReverseArray[start + j] = ByteToRevers[7 - j];
                }

            }
            return ReverseArray;
        }


        #endregion
    }
}
