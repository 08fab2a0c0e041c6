/*
 * Writes six maximum list sizes to a CKey with command 0x3C, sent under a session key. The
 * constructor stores the sizes and the key, and BuildCommand packs the six maximums as consecutive
 * words. Send transmits the query, logs both directions and raises any error in the result. No
 * reply data is read and nothing is returned.
 */
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Programming
{
/// <summary>
/// Represents the CLIQAPIWriteCKeyListSizesCommand class.
/// </summary>
public class CLIQAPIWriteCKeyListSizesCommand : CLIQAPICommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CLIQAPIWriteCKeyListSizesCommand"/> class.
        /// </summary>
        public CLIQAPIWriteCKeyListSizesCommand(CLIQAPIWriteCKeyListSizes listSizes, ProtectedBytes sessionKey)
        {
            SessionKey = sessionKey;
            ListSizes = listSizes;
        }
        #endregion Constructors

        #region Properties and fields

        /// <summary>
        /// Passed to CLIQAPIQueryCommand together with the payload in BuildCommand.
        /// </summary>
        private ProtectedBytes sessionKey;
        public ProtectedBytes SessionKey { get => sessionKey; set => sessionKey = value; }

        /// <summary>
        /// Read only in BuildCommand. A null value throws a NullReferenceException there, before
        /// anything is sent.
        /// </summary>
        private CLIQAPIWriteCKeyListSizes listSizes;
        public CLIQAPIWriteCKeyListSizes ListSizes { get => listSizes; set => listSizes = value; }
        
        #endregion Properties and fields

        #region Methods

        /// <summary>
        /// Writes the CKey list sizes to the CLIQ key.
        /// </summary>
        /// <param name="pdPort">The PD port.</param>
        public void Send(CLIQAPIPDPort pdPort)
        {
            #region Build Command
            CLIQAPIQueryCommand commandToSend = BuildCommand(pdPort);

            LogManager.LogCommand($"{nameof(CLIQAPIWriteCKeyListSizesCommand)}: Sending Command {pdPort}", false);
            LogManager.LogCommand(commandToSend.ToString(), true);
            #endregion Build Command

            #region Send Command
            CLIQAPIResponseCommand response = commandToSend.Send();
            LogManager.LogCommand(response.ToString(), true);
            #endregion Send Command

            #region Evaluate Response
            response.Result.ThrowException();
            #endregion Evaluate Response
        }
        #endregion Methods

        #region Private methods

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();
            // The word order fixes the 12-byte payload: LOT, LOAL, NAT, FAT, ATBuffer and SysLog
            // maximums. This is the same order in which the read command 0x3B returns its maximum
            // sizes at offsets 0 to 10.
            AddWordToData(ListSizes.LOTMaxSize);
            AddWordToData(ListSizes.LOALMaxSize);
            AddWordToData(ListSizes.NATMaxSize);
            AddWordToData(ListSizes.FATMaxSize);
            AddWordToData(ListSizes.ATBufferMaxSize);
            AddWordToData(ListSizes.SysLogMaxSize);
            return new CLIQAPIQueryCommand(pdPort, 0x3C, CommandData, SessionKey);
        }
        #endregion Private methods
    }
}
