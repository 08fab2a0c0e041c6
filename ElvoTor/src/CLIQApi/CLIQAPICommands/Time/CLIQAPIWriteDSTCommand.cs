using System;
using Microsoft.VisualBasic;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Utils;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Time;

/// <summary>
/// Class for the WriteDST comand
/// </summary>
public class CLIQAPIWriteDSTCommand : CLIQAPICommand
{
    /// <summary>
    /// The DST Summer start date and time
    /// </summary>
    public DateTime? DSTSummer { get; set; }

    /// <summary>
    /// The DST Winter stop date and time
    /// </summary>
    public DateTime? DSTWinter { get; set; }

    /// <summary>
    /// The session keyA3
    /// </summary>
    public ProtectedBytes SessionKeyA3 { get; set; }

    /// <summary>
    /// Creates a new instance of a CLIQAPIWriteDSTCommand
    /// </summary>
    /// <param name="dstSummer">The DST Summer start date and time</param>
    /// <param name="dstWinter">The DST Winter stop date and time</param>
    /// <param name="sessionKeyA3">The session keyA3</param>
    public CLIQAPIWriteDSTCommand(DateTime? dstSummer, DateTime? dstWinter, ProtectedBytes sessionKeyA3)
    {
        DSTSummer = dstSummer;
        DSTWinter = dstWinter;
        SessionKeyA3 = sessionKeyA3;

    }
    #region Methods

    /// <summary>
    /// Sends a WriteDST Command to a PD/KEY
    /// </summary>
    /// <param name="pdPort">The port to send to</param>
    /// <returns></returns>
    public void Send(CLIQAPIPDPort pdPort)
    {
        var writeDSTCommand = GetQueryCommand(pdPort);

        LogManager.LogCommand("Sende WriteDST Command", false);
        LogManager.LogCommand(writeDSTCommand.ToString(), true);

        var response = writeDSTCommand.Send();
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
        CLIQDateTime date = new CLIQDateTime();

        ClearData();
        // Four words follow in this order: summer date, summer time, winter date and winter time.
        ushort dstSummerDate = 0, dstSummerTime = 0, dstWinterDate = 0, dstWinterTime = 0;

        // Setting only one of the two dates still takes this branch, and .Value on the null one
        // then throws; either give both dates or give neither.
        if (DSTSummer != null || DSTWinter != null)
        {
            dstSummerDate = date.GetCLIQDate(DSTSummer!.Value);
            dstSummerTime = date.GetCLIQTime(DSTSummer!.Value);

            dstWinterDate = date.GetCLIQDate(DSTWinter!.Value);
            dstWinterTime = date.GetCLIQTime(DSTWinter!.Value);
        }
        else
        {
            // With neither date given, every word is sent as 65535, its all-ones value.
            dstSummerDate = 65535;
            dstSummerTime = 65535;

            dstWinterDate = 65535;
            dstWinterTime = 65535;
        }

        AddWordToData(dstSummerDate);
        AddWordToData(dstSummerTime);
        AddWordToData(dstWinterDate);
        AddWordToData(dstWinterTime);


        // Command 53 writes the switch dates and is sent with session key A3.
        return new CLIQAPIQueryCommand(pdPort, 53, CommandData, SessionKeyA3);
    }

    #endregion

}
