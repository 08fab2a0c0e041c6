/*
 * Sends caller-supplied authentication bytes and returns the reply wrapped in ProtectedBytes. The
 * query is built without a session key and the exchange is logged through LogManager. A failed
 * result throws, and the response length is checked against 0 and 16 before the data is read.
 */
using System;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Authentication
{
    public class CLIQAPIRequestAuthentication2Command : CLIQAPICommand
    {
        public CLIQAPIRequestAuthentication2Command(byte[] authenticationData)
        {
            AuthenticationData = authenticationData;
        }

        public byte[] AuthenticationData { get; set; }

        public ProtectedBytes Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand cliqAPIQueryCommand = PrepareCommand(pdPort);

            LogManager.LogCommand(StringResources.CLIQAPIRequestAuthenticationQueryComand, false);
            LogManager.LogCommand(cliqAPIQueryCommand.ToString());
            CLIQAPIResponseCommand cliqAPIResponse = cliqAPIQueryCommand.Send();
            LogManager.LogCommand(cliqAPIResponse.ToString());

            cliqAPIResponse.Result.ThrowException();

            cliqAPIResponse.CheckDataLength(0, 16);
            try
            {
                // SLN selects the result: 16 returns the first 16 DTA bytes, while 0 or any other
                // length returns an empty ProtectedBytes. An empty result is therefore not an
                // error signal.
                if (cliqAPIResponse.SLN == 0)
                {
                    return new ProtectedBytes(new byte[0]);
                }

                if (cliqAPIResponse.SLN == 16)
                {
                    return new ProtectedBytes(GetBytesFromData(cliqAPIResponse.DTA, 0, 16));
                }

                return new ProtectedBytes(new byte[0]);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(ex);
            }
        }

        private CLIQAPIQueryCommand PrepareCommand(CLIQAPIPDPort cliqAPIPDPort)
        {
            ClearData();
            AddBytesToData(AuthenticationData);
            // Null is passed as the session key, so this query does not rely on any earlier
            // session key.
            return new CLIQAPIQueryCommand(cliqAPIPDPort, 0b00001011, CommandData, null);
        }
    }
}
