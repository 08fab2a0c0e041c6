using System;
using ElvoTor.DataModel.SubModel.Configuration;
using ElvoTor.DataModel.SubModel.Configuration.Sub;

namespace ElvoTor.Utils.Configuration;

/// <summary>
///     Helper class to parse and convert configuration backup reminder data
/// </summary>
public class BackupReminderUtils
{
    public BackupReminderUtils()
    {
    }

    /// <summary>
    ///     Parses configuration backup reminder data to bytes
    /// </summary>
    /// <param name="scheduleData">The configuration backup reminder data</param>
    /// <returns>A byte representation of the data</returns>
    public byte[] ConfigurationBackupReminderWeekToBytes(ConfigurationBackupReminderWeek scheduleData)
    {
        return stConfigurationBackupReminderWeekToBytes(scheduleData);
    }

    /// <summary>
    ///     Parses a bytes schedule to the new object type of the configuration backup reminder data
    /// </summary>
    /// <param name="scheduleData">The byte representation of the schedule</param>
    /// <returns>Parsed Configuration backup reminder data</returns>
    public ConfigurationBackupReminderWeek BytesToConfigurationBackupReminderWeek(byte[] scheduleData)
    {
        return stBytesToConfigurationBackupReminderWeek(scheduleData);
    }

    /// <summary>
    ///     Parses configuration backup reminder data to bytes
    /// </summary>
    /// <param name="scheduleData">The configuration backup reminder data</param>
    /// <returns>A byte representation of the data</returns>
    private byte[] stConfigurationBackupReminderWeekToBytes(ConfigurationBackupReminderWeek scheduleData)
    {
        // Seven days of three bytes each, Sunday first: 21 bytes in total.
        var bytes = new byte[21];

        Array.Copy(stConfigurationBackupReminderDayToBytes(scheduleData.Sunday), 0, bytes, 0, 3);
        Array.Copy(stConfigurationBackupReminderDayToBytes(scheduleData.Monday), 0, bytes, 3, 3);
        Array.Copy(stConfigurationBackupReminderDayToBytes(scheduleData.Tuesday), 0, bytes, 6, 3);
        Array.Copy(stConfigurationBackupReminderDayToBytes(scheduleData.Wednesday), 0, bytes, 9, 3);
        Array.Copy(stConfigurationBackupReminderDayToBytes(scheduleData.Thursday), 0, bytes, 12, 3);
        Array.Copy(stConfigurationBackupReminderDayToBytes(scheduleData.Friday), 0, bytes, 15, 3);
        Array.Copy(stConfigurationBackupReminderDayToBytes(scheduleData.Saturday), 0, bytes, 18, 3);

        return bytes;
    }

    /// <summary>
    ///     Parses configuration backup reminder day to bytes
    /// </summary>
    /// <param name="scheduleData">The configuration backup reminder day</param>
    /// <returns>A byte representation of the data</returns>
    private byte[] stConfigurationBackupReminderDayToBytes(ConfigurationBackupReminderDay scheduleData)
    {
        // Layout per day: enabled flag (1 or 0), hour, minute; 255 in hour and minute marks a
        // missing FromTime.
        var bytes = new byte[3];

        // Any value other than 1 reads back as disabled.
        if (scheduleData.Enabled) bytes[0] = 1;

        if (scheduleData.FromTime != null)
            bytes[1] = (byte)scheduleData.FromTime.Value.Hour;
        else
            bytes[1] = 255;

        if (scheduleData.FromTime != null)
            bytes[2] = (byte)scheduleData.FromTime.Value.Minute;
        else
            bytes[2] = 255;

        return bytes;
    }

    /// <summary>
    ///     Parses a bytes schedule to the new object type of the configuration backup reminder data
    /// </summary>
    /// <param name="scheduleData">The byte representation of the schedule</param>
    /// <returns>Parsed Configuration backup reminder data</returns>
    private ConfigurationBackupReminderWeek stBytesToConfigurationBackupReminderWeek(byte[] scheduleData)
    {
        var week = new ConfigurationBackupReminderWeek
        {
            Sunday = stBytesToConfigurationBackupReminderDay(scheduleData, 0),
            Monday = stBytesToConfigurationBackupReminderDay(scheduleData, 3),
            Tuesday = stBytesToConfigurationBackupReminderDay(scheduleData, 6),
            Wednesday = stBytesToConfigurationBackupReminderDay(scheduleData, 9),
            Thursday = stBytesToConfigurationBackupReminderDay(scheduleData, 12),
            Friday = stBytesToConfigurationBackupReminderDay(scheduleData, 15),
            Saturday = stBytesToConfigurationBackupReminderDay(scheduleData, 18)
        };

        return week;
    }

    /// <summary>
    ///     Parses a bytes schedule to the new object type of the configuration backup reminder data
    /// </summary>
    /// <param name="scheduleData">The byte representation of the schedule</param>
    /// <param name="index">Start index</param>
    /// <returns>Parsed Configuration backup reminder day</returns>
    private ConfigurationBackupReminderDay stBytesToConfigurationBackupReminderDay(byte[] scheduleData, int index)
    {
        // Reads three bytes from index; the array must hold at least index + 3 bytes or indexing
        // throws.
        var day = new ConfigurationBackupReminderDay();
        // FromTime is only restored for enabled days, so a disabled day's saved time is dropped on
        // reading.
        day.Enabled = scheduleData[index] == 1;

        if (day.Enabled)
        {
            // The time of day is rebuilt on DateTime.MinValue, so only Hour and Minute carry
            // meaning; an enabled day saved without a time reads back as 255 hours and 255
            // minutes.
            day.FromTime = DateTime.MinValue;
            day.FromTime = day.FromTime.Value.AddHours(scheduleData[index + 1]);
            day.FromTime = day.FromTime.Value.AddMinutes(scheduleData[index + 2]);
        }
        else
            day.FromTime = null;

        return day;
    }
}
