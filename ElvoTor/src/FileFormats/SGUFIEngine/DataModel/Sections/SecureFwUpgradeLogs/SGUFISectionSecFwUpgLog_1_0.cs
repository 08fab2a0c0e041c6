/*
 * Reads one secure firmware upgrade log section at format version 1.0. After base.Read handles the
 * shared part, the method stops if CanReadMoreFields returns false for version 1.0. Otherwise it
 * takes ten values from the reader, in a fixed order, into properties that mirror the columns
 * named in their trailing comments.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SecureFwUpgradeLogs;

using System;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

[SGUFISectionDataClass(SGUFISectionType.SecureFirmwareUpgradeLogs, 1, 0)]
public class SGUFISectionSecFwUpgLog_1_0 : SGUFISectionData
{
    public string IUID { get; set; }       // APPLICATION_LOG.IUID
    public int IDSystem { get; set; }      // APPLICATION_LOG.ID_SYSTEM
    public int PID { get; set; }           // APPLICATION_LOG.PID
    public string LogInfo { get; set; }    // APPLICATION_LOG.LOG_INFO
    public int TotalRecs { get; set; }     // APPLICATION_LOG.TOT_RECS
    public int SKSessionNr { get; set; }   // APPLICATION_LOG.SK_SESSION_NR
    public DateTime LogDate { get; set; }  // APPLICATION_LOG.LOG_DATE
    public int PIDSK { get; set; }         // APPLICATION_LOG.PID_SK
    public int GR { get; set; }            // APPLICATION_LOG.GR
    public int UID { get; set; }           // APPLICATION_LOG.UID

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);
        // On this early return the ten properties keep their defaults: null strings, zero integers
        // and DateTime.MinValue for LogDate.
        if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
        {
            return;
        }

        // Order matters here: the reader is consumed in sequence, so moving one read shifts every
        // later value.
        IUID = reader.ReadString();
        IDSystem = reader.ReadInteger();
        PID = reader.ReadInteger();
        LogInfo = reader.ReadString();
        TotalRecs = reader.ReadInteger();
        SKSessionNr = reader.ReadInteger();
        LogDate = reader.ReadDateTime();
        PIDSK = reader.ReadInteger();
        GR = reader.ReadInteger();
        UID = reader.ReadInteger();
    }
}
