/*
 * Adds schedule data to the 1.4 layout: a short schedule version, then a counted list of time
 * windows. Each window is filled by six reads and appended to one container.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys.SubTypes;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;


namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys;

[SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 5)]
public class SGUFISectionElectronicKeys_1_5 : SGUFISectionElectronicKeys_1_4
{
    public SGUFISectionElectronicKeys_1_5()
    {
    }

    /// <summary>
    /// Schedule Data version.
    /// </summary>
    public short TimeInfoScheduleVersion { get; set; }

    /// <summary>
    /// Schedule Time Windows.
    /// </summary>
    public SGUFISectionElectronicKeysTimeWindows_1_0 TimeInfoTimeWindows { get; set; }

    /// <inheritdoc/>
    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
        base.Read(reader, version);

        if (!CanReadMoreFields(new SGUFIVersion(1, 5)))
        {
            return;
        }

        TimeInfoScheduleVersion = reader.ReadShort();
        // TimeInfoTimeWindows stays null when the version check returns early, but ReadTimeWindows
        // always returns a new container, so it is set after a successful read.
        TimeInfoTimeWindows = ReadTimeWindows(reader);
    }

    private SGUFISectionElectronicKeysTimeWindows_1_0 ReadTimeWindows(ICustomStreamReader reader)
    {
        // The count is a signed integer. Zero or a negative value skips the loop and yields an
        // empty container, while a count of 2 reads two windows back to back.
        var count = reader.ReadInteger();

        var timeWindows = new SGUFISectionElectronicKeysTimeWindows_1_0();

        for (int i = 0; i < count; i++)
        {
            // Fields are read in stream order: the two cylinder IDs, the start day and time, then
            // the stop day and time.
            var timeWindow = new SGUFISectionElectronicKeysTimeWindow_1_0();
            timeWindow.CylinderGRID = reader.ReadInteger();
            timeWindow.CylinderUID = reader.ReadInteger();
            timeWindow.StartDay = reader.ReadByte();
            timeWindow.StartTime = reader.ReadShort();
            timeWindow.StopDay = reader.ReadByte();
            timeWindow.StopTime = reader.ReadShort();

            timeWindows.TimeWindows.Add(timeWindow);
        }

        return timeWindows;
    }
}
