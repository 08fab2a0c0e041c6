using System;
using System.Linq;
using Microsoft.VisualBasic;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Time;

/// <summary>
/// Class for the WriteTime comand
/// </summary>
public class CLIQAPIWriteTimeCommand : CLIQAPICommand
{
    /// <summary>
    /// The date and time
    /// </summary>
    public DateTime DateAndTime { get; set; }

    /// <summary>
    /// The offset from utc
    /// </summary>
    public int TimeOffset { get; set; }

    /// <summary>
    /// The session key
    /// </summary>
    public ProtectedBytes SessionKey { get; set; }

    /// <summary>
    /// Creates a new instance of a CLIQAPIWriteTimeCommand
    /// </summary>
    /// <param name="dateTime">The date and time</param>
    /// <param name="timeOffset">The offset from utc</param>
    /// <param name="sessionKey">The session key</param>
    public CLIQAPIWriteTimeCommand(DateTime dateTime, int timeOffset, ProtectedBytes sessionKey)
    {
        DateAndTime = dateTime;
        TimeOffset = timeOffset;
        SessionKey = sessionKey;

    }
    #region Methods

    /// <summary>
    /// Sends a WriteTime Command to a PD/KEY
    /// </summary>
    /// <param name="pdPort">The port to send to</param>
    /// <returns></returns>
    public void Send(CLIQAPIPDPort pdPort)
    {
        var writeTimeCommand = GetQueryCommand(pdPort);

        LogManager.LogCommand("Sende WriteTime Command", false);
        LogManager.LogCommand(writeTimeCommand.ToString(), true);

        var response = writeTimeCommand.Send();
        LogManager.LogCommand(response.ToString(), true);
        response.Result.ThrowException();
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
        // The data is laid out as date word, time word, seconds byte, weekday byte, offset word,
        // eight bytes in all.
        CLIQDateTime CLIQDateTime = new CLIQDateTime();

        ClearData();
        ushort date = CLIQDateTime.GetCLIQDate(DateAndTime);
        ushort time = CLIQDateTime.GetCLIQTime(DateAndTime);

        // Clear Top 2 bits
        ushort time_0_is_OK = 0b0011111111111111;
        // The top two bits of the time word are the same flag bits that ReadTime checks, so they
        // are cleared before writing.
        time &= time_0_is_OK;

        AddWordToData(date);
        AddWordToData(time);
        AddByteToData((byte)DateAndTime.Second);
        AddByteToData((CLIQDateTime.GetCLIQDayOfWeek(DateAndTime)));
        // The cast to ushort keeps the two's-complement bits, so a negative offset such as -60
        // goes out as 65476.
        AddWordToData((ushort)TimeOffset);

        // Command 51 sets the clock and is sent with the session key held by this instance.
        return new CLIQAPIQueryCommand(pdPort, 51, CommandData, SessionKey);
    }

    #endregion
}
