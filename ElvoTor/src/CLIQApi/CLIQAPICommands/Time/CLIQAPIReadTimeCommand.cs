using System;
using Microsoft.VisualBasic;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Utils;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Time;

/// <summary>
/// Class for the ReadTime comand
/// </summary>
public class CLIQAPIReadTimeCommand : CLIQAPICommand
{
    /// <summary>
    /// Creates a new instance of a CLIQAPIReadTimeCommand
    /// </summary>
    public CLIQAPIReadTimeCommand()
    {
    }

    #region Methods

    /// <summary>
    /// Sends a ReadTime Command to a PD/KEY
    /// </summary>
    /// <param name="pdPort">The port to send to</param>
    /// <returns>The date and time</returns>
    public DateTime Send(CLIQAPIPDPort pdPort)
    {
        var readTimeCommand = GetQueryCommand(pdPort);

        LogManager.LogCommand("Sende ReadTime Command", false);
        LogManager.LogCommand(readTimeCommand.ToString(), true);

        var response = readTimeCommand.Send();
        LogManager.LogCommand(response.ToString(), true);
        response.Result.ThrowException();
        // The reply must carry exactly 8 data bytes: the date word, the time word and then a
        // seconds byte at index 4.
        response.CheckDataLength([8]);

        try
        {
            CLIQDateTime CLIQDateTime = new CLIQDateTime();

            ushort realtimeDate = GetWordFromData(response.DTA, 0);

            DateTime realTime = CLIQDateTime.CLIQDateToDate(realtimeDate);
            ushort clipTime = GetWordFromData(response.DTA, 2);

            // The top two bits of the time word are flags. If either is set, MinValue is returned
            // in place of a time instead of throwing.
            ushort clockOK = 0b1100000000000000;
            ushort time_0_is_OK = 0b0011111111111111;
            if ((clipTime & clockOK) != 0)
            {
                return DateTime.MinValue;
            }

            // The low 14 bits count the minutes since midnight. For example, 0x02D0 is 720, which
            // adds 12:00 to the date.
            clipTime &= time_0_is_OK;

            realTime = realTime.AddMinutes(clipTime);
            int secondsTime = response.DTA[4];
            realTime = realTime.AddSeconds(secondsTime);

            return realTime;
        }
        catch (Exception ex)
        {
            // Any failure while decoding is wrapped so callers get a single parse-error type.
            throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(ex);
        }

    }

    #endregion

    #region Helper

    /// <summary>
    /// Gets the command to a given for the port
    /// </summary>
    /// <param name="pdPort">The port to get the command for</param>
    /// <returns></returns>
    private CLIQAPIQueryCommand GetQueryCommand(CLIQAPIPDPort pdPort)
    {
        ClearData();
        // Reading the time is sent with no session key.
        return new CLIQAPIQueryCommand(pdPort, 50, CommandData, null);
    }
    #endregion
}
