using System;
using System.Text;
using Microsoft.VisualBasic;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Utils.Security;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Logs.Interfaces;

namespace ElvoTor.CLIQApi.CLIQAPICommands.RemotePDSessions;

/// <summary>
/// Class for the RemotePDReadAuditTrail comand
/// </summary>
public class CLIQAPIRemotePDReadAuditTrailCommand : CLIQAPICommand
{
    /// <summary>
    /// The session open time
    /// </summary>
    public DateTime SecuredSessionTime { get; set; }

    /// <summary>
    /// The Kprog.Session.
    /// </summary>
    public ProtectedBytes KProgSession { get; set; }

    /// <summary>
    /// The security session command index
    /// </summary>
    public int SecuredSessionCommandIndex { get; set; }

    /// <summary>
    /// Number of lines to read
    /// </summary>
    public int NumberOfLines { get; set; }

    /// <summary>
    /// Creates a new instance of a CLIQAPIRemotePDReadAuditTrailCommand
    /// </summary>
    /// <param name="securedSessionTime">The session open time</param>
    /// <param name="securedSessionCommandIndex">The security session command index</param>
    /// <param name="kProgSession">The Kprog.Session.</param>
    /// <param name="numberOfLines">Number of lines to read</param>
    public CLIQAPIRemotePDReadAuditTrailCommand(DateTime securedSessionTime, int securedSessionCommandIndex, ProtectedBytes kProgSession, int numberOfLines)
    {
        SecuredSessionTime = securedSessionTime;
        KProgSession = kProgSession;
        SecuredSessionCommandIndex = securedSessionCommandIndex;
        NumberOfLines = numberOfLines;

    }

    /// <summary>
    /// Gets the bytes to send the command
    /// </summary>
    /// <returns>The bytes</returns>
    public byte[] GetBytes()
    {
        // The frame is only built and returned here, always for the Key port; sending it is left
        // to the caller.
        var queryCommand = GetQueryCommand(CLIQAPIPDPort.Key);
        ServiceLocator.Current.GetService<ILogManager>().LogTechnical("CLIQAPIRemotePDReadAuditTrail: " + queryCommand.ToString());
        LogManager.LogCommand("Sende CLIQAPIRemotePDReadAuditTrail Commandans", false);
        LogManager.LogCommand(queryCommand.ToString(), true);

        return queryCommand.GetBytes();
    }


    /// <summary>
    /// Gets the command to a given for the port
    /// </summary>
    /// <param name="pdPort">The port to get the command for</param>
    /// <returns></returns>
    private CLIQAPIQueryCommand GetQueryCommand(CLIQAPIPDPort pdPort)
    {
        CLIQDateTime CLIQDateTime = new CLIQDateTime();

        ClearData();
        // The session open time is written as a date word, a time word and a seconds byte, in the
        // same layout as WriteTime.
        ushort securedSessionTimeDate = CLIQDateTime.GetCLIQDate(SecuredSessionTime);
        ushort securedSessionTimeTime = CLIQDateTime.GetCLIQTime(SecuredSessionTime);
        byte securedSessionTimeSeconds = (byte)SecuredSessionTime.Second;

        AddWordToData(securedSessionTimeDate);
        AddWordToData(securedSessionTimeTime);
        AddByteToData(securedSessionTimeSeconds);
        // The cast keeps only the low 16 bits of the command index, so an index of 65536 or more
        // wraps around.
        AddWordToData((ushort)SecuredSessionCommandIndex);

        // Start at line zero. A count of 0 reads every line, as the complete and date reads send
        // it; a count that does not fit the byte reads every line too, and the reply is cut to it.
        AddWordToData(0);
        AddByteToData(NumberOfLines <= byte.MaxValue ? (byte)NumberOfLines : (byte)0);

        // Command 160 is sent with the KProgSession key rather than session key A3.
        return new CLIQAPIQueryCommand(pdPort, 160, CommandData, KProgSession);
    }
}
