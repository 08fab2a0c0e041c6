/*
 * Two WPF binding converters for cylinder list rows. One picks a row's horizontal margin from the
 * item's type and, while the main slot shows the lockchart, from the user's LockchartShowStructure
 * setting, both read through the service locator. The other picks a row background brush from a
 * boolean. Both work one way only, since ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.ValueConverters.Cylinders {

    /// <summary>
    /// Grouped cylinder items get a margin of (10, 0, -10, 0): they move ten units right on the
    /// left and give it back on the right, so the row keeps its width. Any other item gets no
    /// margin.
    /// </summary>
    public class CylinderListTypeToMarginConverter : IValueConverter {

        public CylinderListTypeToMarginConverter() : base() {

        }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // A null item yields null, not a zero Thickness.
            if (value == null) return null;
            // Asks the main slot's current fragment on every conversion, so the margin
            // follows the open view.
            if (ServiceLocator.Current.GetService<ElvoTor.Managers.Fragments.Interfaces.IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.Lockchart) {
                int showStructure = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStructure;
                // In the lockchart view, LockchartShowStructure values 2, 4, 5, 6, 7 and 8 remove
                // the indent for every item. For example, a value of 3 with a grouped item still
                // gives (10, 0, -10, 0).
                if (showStructure == 2 || showStructure == 6 || showStructure == 8) return new Thickness(0);
                if (showStructure == 4 || showStructure == 5 || showStructure == 7) return new Thickness(0);
                if (value is CylinderListItemCylinderGroupedAdapter) return new Thickness(10, 0, -10, 0);
                else return new Thickness(0);
            }
            // All others
            if (value is CylinderListItemCylinderGroupedAdapter) return new Thickness(10, 0, -10, 0);
            else return new Thickness(0);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Both brushes are looked up in application resources once, when the converter is constructed,
    /// so both keys must already be reachable from Application.Current at that point. The setters
    /// let XAML replace the brushes afterwards.
    /// </summary>
    public class CylinderInGroupCheckedToBrushConverter : IValueConverter {

        public SolidColorBrush CylinderBackground { get; set; }
        public SolidColorBrush CylinderGroupedBackground { get; set; }

        public CylinderInGroupCheckedToBrushConverter() : base() {
            CylinderBackground = (SolidColorBrush) Application.Current.FindResource("Cylinder_Background");
            CylinderGroupedBackground = (SolidColorBrush) Application.Current.FindResource("CylinderGrouped_Background");
        }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Only a boxed true selects the grouped brush; null, false and any non-bool value fall
            // back to the plain cylinder brush.
            if (value == null) return CylinderBackground;
            if (value is bool) {
                if ((bool) value == true) return CylinderGroupedBackground; else return CylinderBackground;
            }
            return CylinderBackground;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
