using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Lockchart
{
    /// <summary>
    /// Turns a lockchart row height into vertical margins, so the text sits lower and slightly
    /// overlaps the bottom as rows get taller.
    /// </summary>
    public class RowHeightToMarginConverter : IValueConverter
    {
        #region Initialization

        /// <summary>
        /// Constructor method.
        /// </summary>
        public RowHeightToMarginConverter()
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// Since this converter is used in conjunction with the row height, it
        /// returns the margin that the next text block must have.
        /// </summary>
        /// <param name="value">
        /// The row height as a <see cref="double"/> value.
        /// </param>
        /// <param name="targetType">
        /// Not used. 
        /// </param>
        /// <param name="parameter">
        /// Not used.
        /// </param>
        /// <param name="culture">
        /// Not used.
        /// </param>
        /// <returns>
        /// The margin for the given row height.
        /// </returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // A null height gives zero margins, and so does any value that is not a boxed double
            // (see below).
            if (value == null)
            {
                return new Thickness();
            }

            // The value must be boxed as a double; an int or a string skips the switch. Only exact
            // matches count, so 22.5 falls to the default.
            if (value is double)
            {
                switch ((double)value)
                {
                    // Heights 20 and 25 share the same small offset. Height 35 and every unlisted
                    // height, including heights below 20, use the largest one, Thickness(0, 10, 0,
                    // -2).
                    case 20:
                        return new Thickness(0, 1, 0, -1);
                    case 25:
                        return new Thickness(0, 1, 0, -1);
                    case 30:
                        return new Thickness(0, 5, 0, -2);
                    case 35:
                        return new Thickness(0, 10, 0, -2);
                    default:
                        return new Thickness(0, 10, 0, -2);
                }
            }

            return new Thickness();

        }

        /// <summary>
        /// This method is not implemented.
        /// </summary>
        /// <param name="value">
        /// Not used.
        /// </param>
        /// <param name="targetType">
        /// Not used.
        /// </param>
        /// <param name="parameter">
        /// Not used. 
        /// </param>
        /// <param name="culture">
        /// Not used.
        /// </param>
        /// <returns>
        /// Never returns; always throws a <see cref="NotImplementedException"/>.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        #endregion

    }
}
