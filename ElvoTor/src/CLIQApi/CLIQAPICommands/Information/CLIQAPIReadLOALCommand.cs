using System;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Information
{
    /// <summary>
    /// The CLIQAPIReadLOALCommand class represents a command for reading a LOAL entry in CLIQ.
    /// </summary>
    public class CLIQAPIReadLOALCommand : CLIQAPICommand
    {
        #region Constructors and fields

        /// <summary>
        /// Initializes a new instance of the CLIQAPIReadLOALCommand class.
        /// </summary>
        public CLIQAPIReadLOALCommand(ushort indexNumber, ProtectedBytes sessionKeyA2)
        {
            IndexNumber = indexNumber;
            SessionKeyA2 = sessionKeyA2;
        }


        private ushort indexNumber;
        private ProtectedBytes sessionKey;

        /// <summary>
        /// Gets or sets the index number of the LOAL entry to be read.
        /// </summary>
        public ushort IndexNumber { get => indexNumber; set => indexNumber = value; }

        /// <summary>
        /// Gets or sets the session key for authentication.
        /// </summary>
        public ProtectedBytes SessionKeyA2 { get => sessionKey; set => sessionKey = value; }

        #endregion Constructors and fields

        #region Methods

        /// <summary>
        /// Sends the CLIQAPIReadLOALCommand to the specified PD port and returns the LOAL entry.
        /// </summary>
        /// <param name="pdPort">The PD port to send the command to.</param>
        /// <returns>The LOAL entry read from the CLIQ device.</returns>
        public CLIQAPIListInformation Send(CLIQAPIPDPort pdPort)
            {
            #region Build Command

            CLIQAPIQueryCommand commandToSend = BuildCommand(pdPort);

            LogManager.LogCommand($"{nameof(CLIQAPIReadLOALCommand)}: Sending Command {pdPort}", false);
            LogManager.LogCommand(commandToSend.ToString(), true);

            #endregion Build Command

            #region Send Command

            CLIQAPIResponseCommand response = commandToSend.Send();

            LogManager.LogCommand(response.ToString(), true);

            #endregion Send Command

            #region Evaluate Response
            // There is no data length check here, so a reply shorter than 4 bytes is only caught
            // as a parse exception through the index access below.
            response.Result.ThrowException();

            // The device answers a query sent under the session key with its data encrypted under
            // the same key, so the data is decrypted before Group and UID are read from it.
            response.Decrypt(SessionKeyA2);

            try
            {
                // Only Group and UID are taken from the reply; HolidayBan, Index and RightDate are
                // fixed at zero and RightTime at 1 << 15 (32768), whatever the device returned.
                var output = new CLIQAPIListInformation
                {
                    Group = GetWordFromData(response.DTA, 0),
                    UID = GetWordFromData(response.DTA, 2),
                    HolidayBan = 0,
                    Index = 0,
                    RightDate = 0,
                    RightTime = 1 << 15
                };

                return output;

            }
            catch (Exception ex)
            {
                // Index errors on a short reply land here and are reported as unparsable data.
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(ex);
            }
            #endregion Evaluate Response
        }
        #endregion Methods

        #region Private methods

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();
            // The entry index is sent as one word, using the same word encoding as the other
            // commands in this set.
            AddWordToData(IndexNumber);
            // This query passes the session key, unlike the unauthenticated information queries.
            return new CLIQAPIQueryCommand(pdPort, 0x54, CommandData, SessionKeyA2);
        }
        #endregion Private methods
    }
}
