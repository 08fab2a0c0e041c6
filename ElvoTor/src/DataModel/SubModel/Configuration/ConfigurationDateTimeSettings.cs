using ElvoTor.DataModel;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Configuration;
using System.Windows;

namespace ElvoTor.DataModel.SubModel.Configuration
{
    /// <summary>
    /// Date and time setting in a configutation
    /// </summary>
    public class ConfigurationDateTimeSettings
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ConfigurationDateTimeSettings()
        {
            // Defaults are 24-hour time, DDMMYYYY dates, zero hand-in and employee validity days,
            // and DST configurable. DefaultKeyValidityMode is not set here, so it keeps the enum's
            // zero value; UseScheduleWhenDefaultKeyValidityAlways stays false.
            TimeFormat = TimeFormatSetting.Hours24;
            DateFormat = DateFormatSetting.DDMMYYYY;
            HandInDefaultDays = 0;
            EmployeeValidityDefaultDays = 0;
            AllowUserToConfigureDST = true;
        }

        /// <summary>
        /// Time format
        /// </summary>
        public TimeFormatSetting TimeFormat { get; set; }

        /// <summary>
        /// Date format
        /// </summary>
        public DateFormatSetting DateFormat { get; set; }

        /// <summary>
        /// Hand in default days validity
        /// </summary>
        public int HandInDefaultDays { get; set; }

        /// <summary>
        /// Employee validity default days
        /// </summary>
        public int EmployeeValidityDefaultDays { get; set; }

        /// <summary>
        /// Allow user to configure DST
        /// </summary>
        public bool AllowUserToConfigureDST { get; set; }

        /// <summary>
        /// Key validity mode
        /// </summary>
        public KeyValidityMode DefaultKeyValidityMode { get; set; }

        /// <summary>
        /// Use schedule when default key validity is always
        /// </summary>
        public bool UseScheduleWhenDefaultKeyValidityAlways { get; set; }

    }
}
