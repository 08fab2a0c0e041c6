using System;

using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Utils;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Time;

/// <summary>
/// Class for the WriteKeyValidity comand
/// </summary>
public class CLIQAPIWriteKeyValidityCommand : CLIQAPICommand
{
    /// <summary>
    /// The Validity mode
    /// </summary>
    public KeyValidityMode ValidityMode { get; set; }

    /// <summary>
    /// The start date and time
    /// </summary>
    public DateTime? FromDateTime { get; set; }

    /// <summary>
    /// The stop date and time
    /// </summary>
    public DateTime? ToDateTime { get; set; }

    /// <summary>
    /// The session keyA3
    /// </summary>
    public ProtectedBytes SessionKeyA3 { get; set; }


    /// <summary>
    /// Creates a new instance of a CLIQAPIWriteKeyValidityCommand
    /// </summary>
    /// <param name="validityMode">The Validity mode</param>
    /// <param name="fromDateTime">The start date and time</param>
    /// <param name="toDateTime">The stop date and time</param>
    /// <param name="sessionKeyA3">The session keyA3</param>
    public CLIQAPIWriteKeyValidityCommand(KeyValidityMode validityMode, DateTime? fromDateTime, DateTime? toDateTime, ProtectedBytes sessionKeyA3)
    {
        ValidityMode = validityMode;
        FromDateTime = fromDateTime;
        ToDateTime = toDateTime;
        SessionKeyA3 = sessionKeyA3;

    }
    #region Methods

    /// <summary>
    /// Sends a WriteKeyValidity Command to a PD/KEY
    /// </summary>
    /// <param name="pdPort">The port to send to</param>
    /// <returns></returns>
    public void Send(CLIQAPIPDPort pdPort)
    {
        var writeKeyValidityCommand = GetQueryCommand(pdPort);

        LogManager.LogCommand("Sende WriteKeyValidity Command", false);
        LogManager.LogCommand(writeKeyValidityCommand.ToString(), true);

        var response = writeKeyValidityCommand.Send();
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
        // All four words start at zero, so a mode the switch does not handle falls to default and
        // sends the same words as Always.
        ushort keyFromDate = 0, keyFromTime = 0, keyToDate = 0, keyTotime = 0;

        

        switch (ValidityMode)
        {
            // Always sends four zero words.
            case KeyValidityMode.Always:
                keyFromDate = 0;
                keyFromTime = 0;
                keyToDate = 0;
                keyTotime = 0;
                break;
            case KeyValidityMode.Never:
                // Never sends a start date of 2 and an end date of 1, so the end lies before the
                // start; the time words are each 1.
                keyFromDate = 2;
                keyFromTime = 1;
                keyToDate = 1;
                keyTotime = 1;
                break;
            case KeyValidityMode.FromTo:
                // FromTo needs both FromDateTime and ToDateTime, because .Value throws on either
                // one being null.
                keyFromDate = date.GetCLIQDate(FromDateTime.Value);
                keyFromTime = date.GetCLIQTime(FromDateTime.Value);
                keyToDate = date.GetCLIQDate(ToDateTime.Value);
                keyTotime = date.GetCLIQTime(ToDateTime.Value);
                break;
            default:
                break;
        }

        // The device reads the words by position: from date, from time, to date, to time.
        AddWordToData(keyFromDate);
        AddWordToData(keyFromTime);
        AddWordToData(keyToDate);
        AddWordToData(keyTotime);


        // Command 65 writes the validity period and is sent with session key A3.
        return new CLIQAPIQueryCommand(pdPort, 65, CommandData, SessionKeyA3);
    }

    #endregion
}
