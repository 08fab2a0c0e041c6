/*
 * Picks the text brush for a cylinder status. Broken, Lost and Planned use the broken-status
 * brush, and every other status uses the default font brush. Both brushes come from application
 * resources in the constructor and may be replaced through the properties.
 */
using ElvoTor.Types.Cylinders;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace ElvoTor.ValueConverters.Cylinders
{
    public class CylinderStatusToBrushConverter : IValueConverter
    {
        private SolidColorBrush _BrokenStatus;
        private SolidColorBrush _DefaultFontColor;
        public SolidColorBrush BrokenStatus { 
            
            get { return _BrokenStatus; }
            set { 
                _BrokenStatus = value;
            }
        }

        public SolidColorBrush DefaultFontColor
        {

            get { return _DefaultFontColor; }
            set
            {
                _DefaultFontColor = value;
            }
        }

        /// <summary>
        /// FindResource throws when a key is missing, and each resource must be a SolidColorBrush.
        /// </summary>
        public CylinderStatusToBrushConverter()
        {
            BrokenStatus = (SolidColorBrush)Application.Current.FindResource(nameof(UIColorProperties.BrokenCylinderStatusColor));
            DefaultFontColor = (SolidColorBrush)Application.Current.FindResource(nameof(UIColorProperties.DefaultFontColor));
        }
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Null or a non-status value yields an empty string, not a brush.
            if (value == null || value.GetType() != typeof(CylinderStatus))
            {
                return "";
            }
            var cylinderStatus = (CylinderStatus)value;
            
           // Example: Planned shares the broken-status brush, while InStock gets DefaultFontColor.
           if(cylinderStatus == CylinderStatus.Broken || cylinderStatus == CylinderStatus.Lost || cylinderStatus == CylinderStatus.Planned)
           {
                return BrokenStatus;
           }
            return DefaultFontColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
