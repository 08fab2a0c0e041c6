/*
 * Shows or hides one element of a user-right item according to the item's mode, with the
 * ConverterParameter naming the element. "Toggle" is visible only for item groups and "CheckBox"
 * only for Boolean items, so an item of either mode shows exactly one of the two.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using ElvoTor.Types.UserRights;
using ElvoTor.DataModel;

namespace ElvoTor.ValueConverters.UserRights
{
    public class UserRightItemModeToVisibilityConverter : IValueConverter
    {

        public UserRightItemModeToVisibilityConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // An unresolved binding hides the element. Other values must be a UserRightItemMode,
            // and for ItemGroup and Boolean the parameter must be non-null.
            if (value == DependencyProperty.UnsetValue)
            {
                return Visibility.Collapsed;
            }

            switch ((UserRightItemMode)value)
            {
               
                case UserRightItemMode.ItemGroup:

                    if (parameter.ToString().Equals("Toggle"))
                    {   
                        return Visibility.Visible;
                    }

                    return Visibility.Collapsed;

                case UserRightItemMode.Boolean:
                    if (parameter.ToString().Equals("CheckBox"))
                    {
                        return Visibility.Visible;
                    }

                    return Visibility.Collapsed;

                // Any other mode hides both elements.
                default:
                    return Visibility.Collapsed;
            }

        }



        /// <summary>
        /// Returns null instead of a mode, so writing back through this converter yields no usable
        /// value.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

            
            return null;

        }
    }
}
