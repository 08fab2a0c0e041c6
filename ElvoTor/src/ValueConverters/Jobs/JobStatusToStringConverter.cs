using ElvoTor.Conversions;
using ElvoTor.Types.Jobs;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Jobs
{
    /// <summary>
    /// Displays a job status as text through JobConversions. Null or other input shows as an empty string.
    /// </summary>
    public class JobStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.GetType() != typeof(JobStatus))
            {
                return "";
            }
            return JobConversions.JobStatusToString((JobStatus)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
