using System;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Programming
{
    /// <summary>
    /// The CLIQAPIReadKeyListSizesCommand class represents a command for reading key list sizes in a CLIQ API.
    /// </summary>
    public class CLIQAPIReadKeyListSizesCommand : CLIQAPICommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CLIQAPIReadKeyListSizesCommand class.
        /// </summary>
        public CLIQAPIReadKeyListSizesCommand()
        {

        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Sends the read key list sizes command to the CLIQ API.
        /// </summary>
        /// <param name="pdPort">The PD port to send the command to.</param>
        /// <returns>The response containing the key list sizes.</returns>
        public CLIQAPIReadKeyListSizes Send(CLIQAPIPDPort pdPort)
        {
            #region Build Command

            CLIQAPIQueryCommand commandToSend = BuildCommand(pdPort);

            LogManager.LogCommand($"{nameof(CLIQAPIReadKeyListSizesCommand)}: Sending Command {pdPort}", false);
            LogManager.LogCommand(commandToSend.ToString(), true);

            #endregion Build Command

            #region Send Command

            CLIQAPIResponseCommand response = commandToSend.Send();

            LogManager.LogCommand(response.ToString(), true);


            #endregion Send Command

            #region Evaluate Response

            response.Result.ThrowException();
            // Both 20-byte and 24-byte replies are accepted, the same lengths as the CKey variant.
            response.CheckDataLength(20, 24);

            CLIQAPIReadKeyListSizes output = new CLIQAPIReadKeyListSizes();

            try
            {

                // A reply longer than 20 bytes adds the SysLog maximum at 10 and the SysLog
                // current size at 22, so the current sizes start at 12.
                if (response.SLN > 20)
                {
                    output.LOTMaxSize = GetWordFromData(response.DTA, 0);
                    output.LOALMaxSize = GetWordFromData(response.DTA, 2);
                    output.NATMaxSize = GetWordFromData(response.DTA, 4);
                    output.FATMaxSize = GetWordFromData(response.DTA, 6);
                    output.ScheduleMaxSize = GetWordFromData(response.DTA, 8);
                    output.SysLogMaxSize = GetWordFromData(response.DTA, 10);

                    output.LOTCurrentSize = GetWordFromData(response.DTA, 12);
                    output.LOALCurrentSize = GetWordFromData(response.DTA, 14);
                    output.NATCurrentSize = GetWordFromData(response.DTA, 16);
                    output.FATCurrentSize = GetWordFromData(response.DTA, 18);
                    output.ScheduleCurrentSize = GetWordFromData(response.DTA, 20);
                    output.SysLogCurrentSize = GetWordFromData(response.DTA, 22);
                }
                else
                {
                    // The short branch reads five maximums at 0 to 8, and the current values
                    // start at 10. The Schedule current word at offset 18
                    // fills the last 2 of the 20 bytes.
                    output.LOTMaxSize = GetWordFromData(response.DTA, 0);
                    output.LOALMaxSize = GetWordFromData(response.DTA, 2);
                    output.NATMaxSize = GetWordFromData(response.DTA, 4);
                    output.FATMaxSize = GetWordFromData(response.DTA, 6);
                    output.ScheduleMaxSize = GetWordFromData(response.DTA, 8);

                    // In the short branch SysLogMaxSize and SysLogCurrentSize keep their
                    // defaults.
                    output.LOTCurrentSize = GetWordFromData(response.DTA, 10);
                    output.LOALCurrentSize = GetWordFromData(response.DTA, 12);
                    output.NATCurrentSize = GetWordFromData(response.DTA, 14);
                    output.FATCurrentSize = GetWordFromData(response.DTA, 16);
                    output.ScheduleCurrentSize = GetWordFromData(response.DTA, 18);
                }
                return output;

            }
            catch (Exception ex)
            {
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(ex);
            }
            #endregion Evaluate Response
        }
        #endregion Methods

        #region Private methods

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();
            // This is the same code as the CKey list size read; the caller picks the class that
            // matches the element type.
            return new CLIQAPIQueryCommand(pdPort, 0x3B, CommandData);
        }

        #endregion Private methods
    }
}
