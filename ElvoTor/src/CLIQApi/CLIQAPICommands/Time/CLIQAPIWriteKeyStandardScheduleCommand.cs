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
/// Class for the WriteKeyStandardSchedule comand
/// </summary>
public class CLIQAPIWriteKeyStandardScheduleCommand : CLIQAPICommand
{
    /// <summary>
    /// The schedule data
    /// </summary>
    public KeyStandardSchedule ScheduleData { get; set; }


    /// <summary>
    /// The session keyA3
    /// </summary>
    public ProtectedBytes SessionKey { get; set; }

    /// <summary>
    /// Creates a new instance of a CLIQAPIWriteKeyStandardScheduleCommand
    /// </summary>
    /// <param name="scheduleData">The schedule data</param>
    /// <param name="sessionKeyA3">The session keyA3</param>
    public CLIQAPIWriteKeyStandardScheduleCommand(KeyStandardSchedule scheduleData, ProtectedBytes sessionKeyA3)
    {
        ScheduleData = scheduleData;
        SessionKey = sessionKeyA3;

    }
    #region Methods

    /// <summary>
    /// Sends a WriteKeyStandardSchedule Command to a PD/KEY
    /// </summary>
    /// <param name="pdPort">The port to send to</param>
    /// <returns></returns>
    public void Send(CLIQAPIPDPort pdPort)
    {
        // Building the frame first means a null FromTime or ToTime on an enabled day throws here,
        // before anything is logged or sent.
        var writeKeyStandardScheduleCommand = GetQueryCommand(pdPort);

        LogManager.LogCommand("Sende WriteKeyStandardSchedule Command", false);
        LogManager.LogCommand(writeKeyStandardScheduleCommand.ToString(), true);

        var response = writeKeyStandardScheduleCommand.Send();
        LogManager.LogCommand(response.ToString(), true);
        // The write is assumed to have worked only if this throws nothing for the response's
        // result.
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
        // Fourteen words follow, a from and a to time for each day from Sunday to Saturday; the
        // device reads them by position, so the order must not change.
        CLIQDateTime date = new CLIQDateTime();

        // CLIP Value for items that are disabled
        var dayDisabled = GetDayDisabled();

        // CommandData is reused on this instance, so it must be cleared to hold only the fourteen
        // schedule words.
        ClearData();

        // Sunday
        if (ScheduleData.Sunday.Enabled == true)
        {
            // An enabled day needs both times set, because .Value throws on a null FromTime or
            // ToTime.
            AddWordToData((date.GetCLIQTime(ScheduleData.Sunday.FromTime!.Value)));
            AddWordToData((date.GetCLIQTime(ScheduleData.Sunday.ToTime!.Value)));
        }
        else
        {
            // A disabled day writes the disabled code as both its from and its to word, so the
            // frame always has the same length.
            AddWordToData(dayDisabled);
            AddWordToData(dayDisabled);
        }
              
        // Monday
        if (ScheduleData.Monday.Enabled == true)
        {
            AddWordToData((date.GetCLIQTime(ScheduleData.Monday.FromTime!.Value)));
            AddWordToData((date.GetCLIQTime(ScheduleData.Monday.ToTime!.Value)));
        }
        else
        {
            AddWordToData(dayDisabled);
            AddWordToData(dayDisabled);
        }

        // Tuesday
        if (ScheduleData.Tuesday.Enabled == true)
        {
            AddWordToData((date.GetCLIQTime(ScheduleData.Tuesday.FromTime!.Value)));
            AddWordToData((date.GetCLIQTime(ScheduleData.Tuesday.ToTime!.Value)));
        }
        else
        {
            AddWordToData(dayDisabled);
            AddWordToData(dayDisabled);
        }

        // Wednesday
        if (ScheduleData.Wednesday.Enabled == true)
        {
            AddWordToData((date.GetCLIQTime(ScheduleData.Wednesday.FromTime!.Value)));
            AddWordToData((date.GetCLIQTime(ScheduleData.Wednesday.ToTime!.Value)));
        }
        else
        {
            AddWordToData(dayDisabled);
            AddWordToData(dayDisabled);
        }

        // Thursday
        if (ScheduleData.Thursday.Enabled == true)
        {
            AddWordToData((date.GetCLIQTime(ScheduleData.Thursday.FromTime!.Value)));
            AddWordToData((date.GetCLIQTime(ScheduleData.Thursday.ToTime!.Value)));
        }
        else
        {
            AddWordToData(dayDisabled);
            AddWordToData(dayDisabled);
        }

        // Friday
        if (ScheduleData.Friday.Enabled == true)
        {
            AddWordToData((date.GetCLIQTime(ScheduleData.Friday.FromTime!.Value)));
            AddWordToData((date.GetCLIQTime(ScheduleData.Friday.ToTime!.Value)));
        }
        else
        {
            AddWordToData(dayDisabled);
            AddWordToData(dayDisabled);
        }


        // Saturday
        if (ScheduleData.Saturday.Enabled == true)
        {
            AddWordToData((date.GetCLIQTime(ScheduleData.Saturday.FromTime!.Value)));
            AddWordToData((date.GetCLIQTime(ScheduleData.Saturday.ToTime!.Value)));
        }
        else
        {
            AddWordToData(dayDisabled);
            AddWordToData(dayDisabled);
        }

        // Command 66 carries the schedule and is sent with the session key held by this instance.
        return new CLIQAPIQueryCommand(pdPort, 66, CommandData, SessionKey);
    }

    

    /// <summary>
    /// Returns the disabled-day CLIP code
    /// </summary>
    /// <returns>The disabled-day CLIP code</returns>
    private ushort GetDayDisabled()
    {
        // 1440 is the number of minutes in a day, one past the last valid time word of 1439, so it
        // cannot be mistaken for a real time.
        return 1440;
    }

    #endregion
}
