/*
 * Reads a 16-byte key from the device, protected with SessionKeyA2. Send sends command 'c' with an
 * empty payload, raises a failed result through ThrowException and checks the data length, then
 * picks a decoding path by SLN. A 32-byte answer is decrypted in place and its first 16 bytes are
 * kept; a 29-byte answer has its MAC checked and is passed to DecryptKey. Any exception thrown
 * while decoding is rethrown as CLIQAPIQueryAndResponseResponseDataCannotBeParsedException.
 */
using System;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.Utils.Security;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Arrays;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Authentication
{
    public class CLIQAPIReadKsysCommand : CLIQAPICommand
    {
        #region Private properties

        private ProtectedBytes mSessionKeyA2;

        #endregion

        #region Public properties

        public ProtectedBytes SessionKeyA2
        {
            get { return mSessionKeyA2; }
            set { mSessionKeyA2 = value; }
        }

        #endregion

        #region Constructors
        public CLIQAPIReadKsysCommand(ProtectedBytes sessionKeyA2)
        {
            SessionKeyA2 = sessionKeyA2; 
        }


        #endregion

        #region Public methods

        public ProtectedBytes Send(CLIQAPIPDPort pdPort)
        {
            var query = BuildCommand(pdPort);
            LogManager.LogCommand("Reading Ksys", false);
            LogManager.LogCommand(query.ToString(), true);
            var response = query.Send();
            LogManager.LogCommand(response.ToString(), true);
            response.Result.ThrowException();

            // The two lengths passed here are the two SLN values handled below: 0x20 is 32 and
            // 0x1D is 29.
            response.CheckDataLength(32,29);
            try
            {
                // Stays null if SLN matches neither branch, and null is then returned.
                ProtectedBytes result = null;
                if (response.SLN == 0x20)
                {
                    response.Decrypt(SessionKeyA2);
                    // Runs after Decrypt, so the 16 bytes are taken from the decrypted DTA,
                    // starting at offset 0.
                    result = new ProtectedBytes (GetBytesFromData(response.DTA,0,16));
                }
                if (response.SLN == 0x1D)
                {
                    // The MAC check comes first, so DTA is only decoded after VeryfyMACDES
                    // returns.
                    response.VeryfyMACDES(response.DTA, SessionKeyA2);
                    result = DecryptKey(response.DTA, SessionKeyA2);
                }
                return result;
            }
            catch (Exception e)
            {
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(e);
            }

        }
        #endregion


        #region Private methods

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();

            return new CLIQAPIQueryCommand(pdPort, (byte)'c', CommandData, SessionKeyA2);
        }

        /// <summary>
        /// Decodes the 29-byte form. It reverses the bytes of a copy of DTA in blocks of 8 and
        /// decrypts the result with the key. It then keeps the first 14 bytes and lets ExpandKey
        /// fill the 16-byte output from them, with arguments 16 and 7.
        /// </summary>
        private ProtectedBytes DecryptKey (byte[] DTA, ProtectedBytes key)
        {
            byte[] result = new byte[16];

            CLIQAPIUtils utils = new CLIQAPIUtils();
            ArrayUtils ar = new ArrayUtils();
            // The reversal runs on a clone, so the array passed in is not the one handed to
            // CLIQReverseBytesInBlocks.
            byte[] reversedData = ar.CloneArray(DTA);
            byte[] reverseInBlocks = utils.CLIQReverseBytesInBlocks(reversedData, reversedData.Length, 8);
            byte[] decKey = utils.DecryptCLIQ(key.GetData(), reverseInBlocks);

            byte[] expandedKey = new byte[14];
            Array.Copy(decKey, 0, expandedKey, 0, 14);
            CLIQAPIKeyUtils kutils = new CLIQAPIKeyUtils();
            kutils.ExpandKey(expandedKey, ref result, 16, 7);

            return new ProtectedBytes(result);

        }

        #endregion
    }
}
