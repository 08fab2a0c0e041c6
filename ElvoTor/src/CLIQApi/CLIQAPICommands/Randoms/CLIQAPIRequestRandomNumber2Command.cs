/*
 * Sends the caller's first random number to the device without a session key and splits the reply
 * into authentication data and a second random number. The reply length, read from SLN, decides
 * how much of the data is authentication data. Parse failures are logged and rewrapped as a
 * response-parse exception.
 */
using System;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Randoms
{
    public class CLIQAPIRequestRandomNumber2Command : CLIQAPICommand
    {
        public CLIQAPIRequestRandomNumber2Command(byte[] randomNumber1)
        {
            RandomNumber1 = randomNumber1;
        }

        public byte[] RandomNumber1 { get; set; }

        public CLIQAPIRequestAuthenticationData Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand query = GetQuery(pdPort);

            LogManager.LogCommand("CLIQAPIRequestRandomNumber2Command:Send: Request ", doNotShortContent: false);
            LogManager.LogCommand(query.ToString(), doNotShortContent: true);

            CLIQAPIResponseCommand response = query.Send();

            LogManager.LogCommand(response.ToString(), doNotShortContent: true);

            response.Result.ThrowException();
            response.CheckDataLength(24, 32);

            try
            {
                CLIQAPIRequestAuthenticationData authenticationData = new CLIQAPIRequestAuthenticationData();

                // In a 24-byte reply, bytes 0 to 15 are authentication data and bytes 16 to 23 are
                // the second random number; in a 32-byte reply they are bytes 0 to 23 and 24 to
                // 31. In both cases the random number is the last 8 bytes.
                if (response.SLN == 24)
                {
                    authenticationData.AuthenticationData = GetBytesFromData(response.DTA, 0, 16);

                    authenticationData.RandomNumber2 = GetBytesFromData(response.DTA, 16, 8);
                }

                if (response.SLN == 32)
                {
                    authenticationData.AuthenticationData = GetBytesFromData(response.DTA, 0, 24);

                    authenticationData.RandomNumber2 = GetBytesFromData(response.DTA, 24, 8);
                }


                return authenticationData;
            }
            catch (Exception ex)
            {
                // The exception is logged here before it is wrapped, so its details reach the log
                // as well as the inner exception.
                LogManager.LogException(ex);

                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(ex);
            }
        }

        private CLIQAPIQueryCommand GetQuery(CLIQAPIPDPort pdPort)
        {
            ClearData();

            // RandomNumber1 is appended as given; this class does not check its length.
            AddBytesToData(RandomNumber1);

            return new CLIQAPIQueryCommand(pdPort, 9, CommandData, null);
        }
    }
}
