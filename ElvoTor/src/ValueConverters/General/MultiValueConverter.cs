/*
 * Combines at least two bound values, and needs index 0 and index 1 to exist. It returns false
 * when index 0 is a bool and index 1 is not, and also when both are bools and either one is false.
 * In every other case, including when index 0 is not a bool, it returns a shallow copy of the
 * whole array.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.General
{
    /// <summary>
    /// Converter to validate multiple inputs at once
    /// </summary>
    public class MultiValueConverter : IMultiValueConverter
    {
        #region Constructor
        public MultiValueConverter() { }

        #endregion

        #region IMultiValueConverter members
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only reached with a bool at index 0. For example, values { true, null } give false
            // here.
            if(values[1] is bool == false)
            {
                if(values[0] is bool)
                {
                    return false;
                }
            }

            // Here values[1] may be null; the type checks below handle that case.
            if (values[1] is bool)
            {
                if (values[0] is bool)
                {
                    if ((bool)values[1] == false || (bool)values[0] == false)
                    {
                        return false;
                    }
                }
            }

            // The target receives the object[] copy itself, not a bool. This happens, for example,
            // for { true, true } or { "x", false }.
            return values.Clone();
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
