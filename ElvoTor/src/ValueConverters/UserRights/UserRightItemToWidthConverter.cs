/*
 * Gives the width for an element of a user-right item: 250 by default and 270 for the "Toggle"
 * element of an item group. Boolean items and all other modes keep the base width whatever the
 * parameter.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using ElvoTor.Types.UserRights;
using ElvoTor.DataModel;

namespace ElvoTor.ValueConverters.UserRights
{
    public class UserRightItemToWidthConverter : IValueConverter
    {

        public UserRightItemToWidthConverter()
        {
        }
   
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Base width, also returned when the binding is unresolved.
            double IconCollapsedWidht = 250;

            if (value == DependencyProperty.UnsetValue)
            {

                return IconCollapsedWidht;

            }

            switch ((UserRightItemMode)value)
            {
                case UserRightItemMode.ItemGroup:

                    // Example: ItemGroup with "Toggle" gives 250 + 20 = 270; with any other
                    // non-null parameter it gives 250.
                    if    (parameter.ToString().Equals("Toggle"))
                          {
                            return IconCollapsedWidht + 20;
                            }

                            return IconCollapsedWidht;

                case UserRightItemMode.Boolean:
                    if (parameter.ToString().Equals("CheckBox"))
                    {

                    }

                    return IconCollapsedWidht;
                default:
                    return IconCollapsedWidht;
            }

        }

        /// <summary>
        /// Returns null; no width is mapped back to a mode.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

           

            return null;
        }

       
    }
}
