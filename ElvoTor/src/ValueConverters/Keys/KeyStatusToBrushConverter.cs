/*
 * Chooses the text brush for a key status. Broken, Lost and Planned all share the BrokenStatus
 * brush, and every other KeyStatus value gets DefaultFontColor. Both brushes are read from
 * application resources in the constructor and can be replaced through their properties.
 */
using ElvoTor.Types.Keys;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace ElvoTor.ValueConverters.Keys
{
    public class KeyStatusToBrushConverter : IValueConverter
    {
        private SolidColorBrush _BrokenStatus;
        private SolidColorBrush _DefaultFontColor;
        public KeyStatusToBrushConverter()
        {
            // Missing resource keys throw here. A resource that is not a SolidColorBrush fails the
            // cast.
            BrokenStatus = (SolidColorBrush)Application.Current.FindResource("red.500");
            DefaultFontColor = (SolidColorBrush)Application.Current.FindResource("default.1_custom");
        }

        /// <summary>
        /// Brush to apply when the status is broken, lost or planned
        /// </summary>
        public SolidColorBrush BrokenStatus
        {
            get { return _BrokenStatus; }
            set { _BrokenStatus = value; }
        }

        /// <summary>
        /// Brush to apply when the status is correct
        /// </summary>
        public SolidColorBrush DefaultFontColor
        {
            get { return _DefaultFontColor; }
            set { _DefaultFontColor = value; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value.GetType() != typeof(KeyStatus))
            {
                // This path returns an empty string, not a brush.
                return "";
            }

            KeyStatus Status = (KeyStatus)value;

            // Planned is grouped with Broken and Lost, so all three are shown in the same brush.
            if (Status == KeyStatus.Broken ||
                Status == KeyStatus.Lost ||
                Status == KeyStatus.Planned)
            {
                return this.BrokenStatus;
            }
            else
            {
                return DefaultFontColor;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter works in one direction only.
            throw new NotImplementedException();
        }
    }
}
