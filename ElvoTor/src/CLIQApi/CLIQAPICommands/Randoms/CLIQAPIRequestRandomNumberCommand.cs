/*
 * Requests a random number from the device with an empty payload and no session key, and returns
 * the first 8 bytes of the reply. The result check and the 8-byte length check run before the
 * bytes are taken. Any failure while taking them is logged and rewrapped as a response-parse
 * exception.
 */
using System;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Randoms
{
    public class CLIQAPIRequestRandomNumberCommand : CLIQAPICommand
    {
        public CLIQAPIRequestRandomNumberCommand()
        {
        }

        public byte[] Send(CLIQAPIPDPort pdPort)
        {            
            CLIQAPIQueryCommand query = GetQuery(pdPort);
            
            LogManager.LogCommand("CLIQAPIRequestRandomNumberCommand:Send: Request ", doNotShortContent: false);
            LogManager.LogCommand(query.ToString(), doNotShortContent: true);
            
            CLIQAPIResponseCommand response = query.Send();
            
            LogManager.LogCommand(response.ToString(), doNotShortContent: true);
            
            response.Result.ThrowException();
            response.CheckDataLength(8);
     
            try
            {
                // Takes bytes 0 to 7 of DTA, so the result has the length checked above.
                return GetBytesFromData(response.DTA, 0, 8);
            }
            catch (Exception exc)
            {
                LogManager.LogException(exc);
                
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(exc);
            }
        }

        private CLIQAPIQueryCommand GetQuery(CLIQAPIPDPort pdPort)
        {
            ClearData();
            
            return new CLIQAPIQueryCommand(pdPort, 8, CommandData, null);
        }
    }
}
