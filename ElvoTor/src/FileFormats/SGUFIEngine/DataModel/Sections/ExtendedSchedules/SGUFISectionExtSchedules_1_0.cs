/*
 * Reads the version 1.0 ExtendedSchedules section from a sequential stream. It reads the base
 * section fields first, then an identifier string and three integer keys. After those come seven
 * day blocks from Sunday through Saturday, each a start short, an end short and a work flag. If
 * the CanReadMoreFields check for version 1.0 fails, Read stops after the base read and none of
 * the fields below are read.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ExtendedSchedules;

using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

[SGUFISectionDataClass(SGUFISectionType.ExtendedSchedules, 1, 0)]
public class SGUFISectionExtSchedules_1_0 : SGUFISectionData
{
    /// <summary>SGUFI klic pro data.</summary>
    public string IUID { get; set; }

    /// <summary>Datový klic pro vazbu mezi daty.</summary>
    public int IDSystem { get; set; }

    /// <summary>Klic artiklu.</summary>
    public int PID { get; set; }

    /// <summary>Klic artiklu (odkaz na artikl ze kterého je tato data)</summary>
    public int PIDKey { get; set; }

    // Sun

    /// <summary>TimeInfoSchedule</summary>
    public short TimeInfoScheduleSunStart { get; set; }

    /// <summary>TimeInfoSchedule</summary>
    public short TimeInfoScheduleSunEnd { get; set; }

    /// <summary>TimeInfoSchedule</summary>
    public bool TimeInfoScheduleSunWork { get; set; }

    // Mon

    /// <summary>TimeInfoSchedule</summary>
    public short TimeInfoScheduleMonStart { get; set; }

    /// <summary>TimeInfoSchedule</summary>
    public short TimeInfoScheduleMonEnd { get; set; }

    /// <summary>TimeInfoSchedule</summary>
    public bool TimeInfoScheduleMonWork { get; set; }

    // Tue

    /// <summary>TimeInfoSchedule</summary>
    public short TimeInfoScheduleTueStart { get; set; }

    /// <summary>TimeInfoSchedule</summary>
    public short TimeInfoScheduleTueEnd { get; set; }

    /// <summary>TimeInfoSchedule</summary>
    public bool TimeInfoScheduleTueWork { get; set; }

    // Wed

    /// <summary>TimeInfoSchedule</summary>
    public short TimeInfoScheduleWedStart { get; set; }

    /// <summary>TimeInfoSchedule</summary>
    public short TimeInfoScheduleWedEnd { get; set; }

    /// <summary>TimeInfoSchedule</summary>
    public bool TimeInfoScheduleWedWork { get; set; }

    // Thu

    /// <summary>TimeInfoSchedule</summary>
    public short TimeInfoScheduleThuStart { get; set; }

    /// <summary>TimeInfoSchedule</summary>
    public short TimeInfoScheduleThuEnd { get; set; }

    /// <summary>TimeInfoSchedule</summary>
    public bool TimeInfoScheduleThuWork { get; set; }

    // Fri

    /// <summary>TimeInfoSchedule</summary>
    public short TimeInfoScheduleFriStart { get; set; }

    /// <summary>TimeInfoSchedule</summary>
    public short TimeInfoScheduleFriEnd { get; set; }

    /// <summary>TimeInfoSchedule</summary>
    public bool TimeInfoScheduleFriWork { get; set; }

    // Sat

    /// <summary>TimeInfoSchedule</summary>
    public short TimeInfoScheduleSatStart { get; set; }

    /// <summary>TimeInfoSchedule</summary>
    public short TimeInfoScheduleSatEnd { get; set; }

    /// <summary>TimeInfoSchedule</summary>
    public bool TimeInfoScheduleSatWork { get; set; }

    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        // The base fields come first in the stream, so this call must run before any field read
        // here, or every value would be taken from the wrong position.
        base.Read(reader, version);

        // On an early return every property keeps its C# default: IUID stays null, the numbers
        // stay 0 and the work flags stay false.
        if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
        {
            return;
        }

        // The stream has no field tags, so values are matched by position alone. Reordering,
        // adding or removing a read shifts every later value and misaligns whatever is read after
        // this section.
        IUID = reader.ReadString();
        IDSystem = reader.ReadInteger();
        PID = reader.ReadInteger();
        PIDKey = reader.ReadInteger();
        // Each day is a fixed triplet of start, end and work flag, in Sunday-to-Saturday order, so
        // Monday's start is the fourth value after PIDKey. The code does not check or convert the
        // start and end values.
        TimeInfoScheduleSunStart = reader.ReadShort();
        TimeInfoScheduleSunEnd = reader.ReadShort();
        TimeInfoScheduleSunWork = reader.ReadBoolean();
        TimeInfoScheduleMonStart = reader.ReadShort();
        TimeInfoScheduleMonEnd = reader.ReadShort();
        TimeInfoScheduleMonWork = reader.ReadBoolean();
        TimeInfoScheduleTueStart = reader.ReadShort();
        TimeInfoScheduleTueEnd = reader.ReadShort();
        TimeInfoScheduleTueWork = reader.ReadBoolean();
        TimeInfoScheduleWedStart = reader.ReadShort();
        TimeInfoScheduleWedEnd = reader.ReadShort();
        TimeInfoScheduleWedWork = reader.ReadBoolean();
        TimeInfoScheduleThuStart = reader.ReadShort();
        TimeInfoScheduleThuEnd = reader.ReadShort();
        TimeInfoScheduleThuWork = reader.ReadBoolean();
        TimeInfoScheduleFriStart = reader.ReadShort();
        TimeInfoScheduleFriEnd = reader.ReadShort();
        TimeInfoScheduleFriWork = reader.ReadBoolean();
        TimeInfoScheduleSatStart = reader.ReadShort();
        TimeInfoScheduleSatEnd = reader.ReadShort();
        // Saturday's flag is the last value this method consumes.
        TimeInfoScheduleSatWork = reader.ReadBoolean();
    }
}
