/*
 * Sends authentication data followed by a second random number and returns the raw response bytes.
 * The query uses no session key. Send logs the exchange, throws on a failed result, checks the
 * response length against 16 and 24, and copies out the data.
 */
using System;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Authentication
{
    public class CLIQAPIRequestAuthenticationDataCommand : CLIQAPICommand
    {
        public CLIQAPIRequestAuthenticationDataCommand(byte[] authenticationData, byte[] randomNumber2)
        {
            AuthenticationData = authenticationData;
            RandomNumber2 = randomNumber2;
        }

        public byte[] AuthenticationData
        {
            get;
            set;
        }

        public byte[] RandomNumber2
        {
            get;
            set;
        }

        public byte[] Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand cliqAPIQueryCommand = PrepareCommand(pdPort);

            LogManager.LogCommand(StringResources.CliqAPIRequestAuthenticationQueryCommand, false);
            LogManager.LogCommand(cliqAPIQueryCommand.ToString());
            CLIQAPIResponseCommand cliqAPIResponse = cliqAPIQueryCommand.Send();
            LogManager.LogCommand(cliqAPIResponse.ToString());

            cliqAPIResponse.Result.ThrowException();

            cliqAPIResponse.CheckDataLength(16, 24);
            try
            {
                // The result starts empty, so any SLN other than 16 or 24 that passes the length
                // check yields an empty array rather than an exception.
                byte[] result = new byte[0];
                // SLN 16 copies 16 bytes from DTA offset 0 and SLN 24 copies 24, so at most one
                // branch applies.
                if (cliqAPIResponse.SLN == 16)
                {
                    result = GetBytesFromData(cliqAPIResponse.DTA, 0, 16);
                }

                if (cliqAPIResponse.SLN == 24)
                {
                    result = GetBytesFromData(cliqAPIResponse.DTA, 0, 24);
                }

                return result;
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
            // AuthenticationData comes first and RandomNumber2 follows, both appended unchanged,
            // so a 16-byte and an 8-byte array give a 24-byte payload.
            AddBytesToData(AuthenticationData);
            AddBytesToData(RandomNumber2);
            return new CLIQAPIQueryCommand(cliqAPIPDPort, 0b00001010, CommandData, null);
        }
    }
}
