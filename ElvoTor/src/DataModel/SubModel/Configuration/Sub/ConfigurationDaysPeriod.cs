using ElvoTor.Types.Configuration;

namespace ElvoTor.DataModel.SubModel.Configuration.Sub
{
    /// <summary>
    /// Period configuration in years, months and days
    /// </summary>
    public class ConfigurationDaysPeriod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ConfigurationDaysPeriod()
        {
            Years = 0;
            Months = 0;
            Days = 0;
            // A new period starts permanent, with zero years, months and days.
            Permanent = true;
        }

        /// <summary>
        /// Years
        /// </summary>
        public int Years { get; set; }

        /// <summary>
        /// Months
        /// </summary>
        public int Months { get; set; }

        /// <summary>
        /// Days
        /// </summary>
        public int Days { get; set; }

        /// <summary>
        /// Permanent
        /// </summary>
        public bool Permanent { get; set; }

    }
}
