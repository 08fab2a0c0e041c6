/*
 * Reads the list size table of a CKey with command 0x3B and turns it into a
 * CLIQAPIReadCKeyListSizes. Send builds an empty query, logs and sends it, and raises any error
 * carried in the result. It then passes the allowed lengths 20 and 24 to CheckDataLength and picks
 * one of two byte layouts by the reply length SLN. Both layouts are runs of two-byte words read
 * with GetWordFromData, with the maximum sizes first and the current sizes after them.
 */
using System;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Programming
{
    /// <summary>
    /// Read CKey list sizes.
    /// </summary>
    public class CLIQAPIReadCKeyListSizesCommand : CLIQAPICommand
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="CLIQAPIReadCKeyListSizesCommand"/> class.
        /// </summary>
        public CLIQAPIReadCKeyListSizesCommand()
        {

        }
        #endregion Constructors


        #region Methods

        /// <summary>
        ///     Sends the command.
        /// </summary>
        /// <param name="pdPort">The PD port.</param>
        public CLIQAPIReadCKeyListSizes Send(CLIQAPIPDPort pdPort)
        {
            #region Build Command

            CLIQAPIQueryCommand commandToSend = BuildCommand(pdPort);

            LogManager.LogCommand($"{nameof(CLIQAPIReadCKeyListSizesCommand)}: Sending Command {pdPort}", false);
            LogManager.LogCommand(commandToSend.ToString(), true);

            #endregion Build Command

            #region Send Command

            CLIQAPIResponseCommand response = commandToSend.Send();

            LogManager.LogCommand(response.ToString(), true);


            #endregion Send Command

            #region Evaluate Response

            response.Result.ThrowException();
            response.CheckDataLength(20, 24);

            CLIQAPIReadCKeyListSizes output = new CLIQAPIReadCKeyListSizes();

            try
            {
                // A reply longer than 20 bytes, for example SLN 24, holds twelve words. The six
                // maximums, including SysLog, sit at offsets 0 to 10, and the six current values
                // sit at 12 to 22, with SysLogCurrentSize last.
                if (response.SLN>20)
                {
                    output.LOTMaxSize = GetWordFromData(response.DTA, 0);
                    output.LOALMaxSize = GetWordFromData(response.DTA, 2);
                    output.NATMaxSize = GetWordFromData(response.DTA, 4);
                    output.FATMaxSize = GetWordFromData(response.DTA, 6);
                    output.ATBufferMaxSize = GetWordFromData(response.DTA, 8);
                    output.SysLogMaxSize = GetWordFromData(response.DTA, 10);

                    output.LOTCurrentSize = GetWordFromData(response.DTA, 12);
                    output.LOALCurrentSize = GetWordFromData(response.DTA, 14);
                    output.NATCurrentSize = GetWordFromData(response.DTA, 16);
                    output.FATCurrentSize = GetWordFromData(response.DTA, 18);
                    output.ATBufferLeft = GetWordFromData(response.DTA, 20);
                    output.SysLogCurrentSize = GetWordFromData(response.DTA, 22);
                }
                else
                {
                    // A 20-byte reply holds ten words and no SysLog entries: five maximums at 0 to
                    // 8 and five current values at 10 to 18. Every current offset is therefore 2
                    // lower than in the long layout, and SysLogMaxSize and SysLogCurrentSize keep
                    // the values a new CLIQAPIReadCKeyListSizes starts with.
                    output.LOTMaxSize = GetWordFromData(response.DTA, 0);
                    output.LOALMaxSize = GetWordFromData(response.DTA, 2);
                    output.NATMaxSize = GetWordFromData(response.DTA, 4);
                    output.FATMaxSize = GetWordFromData(response.DTA, 6);
                    output.ATBufferMaxSize = GetWordFromData(response.DTA, 8);

                    output.LOTCurrentSize = GetWordFromData(response.DTA, 10);
                    output.LOALCurrentSize = GetWordFromData(response.DTA, 12);
                    output.NATCurrentSize = GetWordFromData(response.DTA, 14);
                    output.FATCurrentSize = GetWordFromData(response.DTA, 16);
                    output.ATBufferLeft = GetWordFromData(response.DTA, 18);
                }
                return output;

            }
            catch (Exception ex)
            {
                // Any exception raised while reading the words is wrapped in the parse exception,
                // so a malformed reply reaches callers as one exception type.
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(ex);
            }
            #endregion Evaluate Response
        }
        #endregion Methods

        #region Private methods

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort pdPort)
        {
            // No payload bytes follow ClearData, and no session key is passed, so the query
            // carries only the command code 0x3B.
            ClearData();
            return new CLIQAPIQueryCommand(pdPort, 0x3B, CommandData);
        }

        #endregion Private methods
    }
}
