/*
 * Asks the device for a new task mark with command 'I', an empty payload and no session key. A
 * failed result is raised and the data length is checked against 2. The first two data bytes are
 * then read as a low-byte-first word and returned as a signed short, and read errors are wrapped
 * in CLIQAPIQueryAndResponseResponseDataCannotBeParsedException.
 */
using System;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;


namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    public class CLIQAPIGetNewTaskMarkCommand : CLIQAPICommand
    {

        public short Send(CLIQAPIPDPort pdPort)
        {
            var query = BuildCommand(pdPort);
            LogManager.LogCommand("Getting new Task Mark", false);
            LogManager.LogCommand(query.ToString(), true);
            var response = query.Send();
            LogManager.LogCommand(response.ToString(), true);
            response.Result.ThrowException();
            response.CheckDataLength(2);
            try
            {
                // The cast reinterprets the 16 bits, so a word of 0xFFFF comes back as -1.
                return (short)GetWordFromData(response.DTA, 0);
            }
            catch (Exception e)
            {
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException (e);
            }
            
        }


        #region Private methods

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();

            return new CLIQAPIQueryCommand(pdPort, (byte)'I', CommandData, null);
        }
        #endregion
    }
}
