/*
 * Calculates the largest size of the first splitter region in the lockchart fragment. It is bound
 * with the fragment itself as the value and "Height" or "Width" as the parameter. It reads the
 * fragment's backing grid and clamps the view model's splitter position to the room left over.
 * When it has to clamp, it also runs the splitter-moved command.
 */
using ElvoTor.Fragments.Lockchart;
using ElvoTor.ViewModels.Fragments.Lockchart;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace ElvoTor.ValueConverters.Lockchart
{
    public class SplitterHeightConverter : IValueConverter
    {
        public SplitterHeightConverter() { }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return Double.NaN;

            FragmentLockchart Fragment = (FragmentLockchart)value;
            ViewModelFragmentLockchart ViewModel = (ViewModelFragmentLockchart)Fragment.DataContext;

            Grid grdBackingParent = GetFirstVisualChild<Grid>(Fragment.grdFragment);

            // Only the first Grid found beneath grdFragment is considered. If that grid is not
            // named grdBackingParent, the result is NaN.
            if (grdBackingParent.Name.Equals("grdBackingParent"))
            {
                if (parameter.ToString().Equals("Height"))
                {
                    // Minimum is the Height value of row 1 plus the MinHeight of row 2. For
                    // example, with ActualHeight 600, a row 1 height of 5 and a MinHeight of 100,
                    // Minimum is 105 and the limit is 495.
                    Double Minimum = grdBackingParent.RowDefinitions[1].Height.Value + grdBackingParent.RowDefinitions[2].MinHeight;

                    // With those numbers, a SplitterTop of 520 is set to 495 and the command runs.
                    // The returned length is the limit itself, not SplitterTop.
                    if (ViewModel.SplitterTop > Math.Max(0, Fragment.grdFragment.ActualHeight - Minimum))
                    {
                        ViewModel.SplitterTop = Math.Max(0, Fragment.grdFragment.ActualHeight - Minimum);
                        ViewModel.OnSplitterMovedCommand.Execute(null);
                    }

                    // This is held at zero once the fragment is smaller than Minimum, since
                    // GridLength rejects negative values with an exception.
                    return new GridLength(Math.Max(0, Fragment.grdFragment.ActualHeight - Minimum));
                }

                if (parameter.ToString().Equals("Width"))
                {
                    // Same calculation across columns: the Width value of column 1 plus the
                    // MinWidth of column 2 gives the room that SplitterLeft may not exceed.
                    Double Minimum = grdBackingParent.ColumnDefinitions[1].Width.Value + grdBackingParent.ColumnDefinitions[2].MinWidth;

                    if (ViewModel.SplitterLeft > Math.Max(0, Fragment.grdFragment.ActualWidth - Minimum))
                    {
                        ViewModel.SplitterLeft = Math.Max(0, Fragment.grdFragment.ActualWidth - Minimum);
                        ViewModel.OnSplitterMovedCommand.Execute(null);
                    }

                    return new GridLength(Math.Max(0, Fragment.grdFragment.ActualWidth - Minimum));
                }
            }

            return Double.NaN;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("This method is not supposed to be called.");
        }

        /// <summary>
        /// Searches depth first. Each child is returned if it is a T; otherwise its own children
        /// are searched before the next sibling. The first match in tree order wins, and a null
        /// root or no match gives null.
        /// </summary>
        private static T GetFirstVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        return (T)child;
                    }
                    else
                    {
                        T childItem = GetFirstVisualChild<T>(child);
                        if (childItem != null) return childItem;
                    }
                }
            }

            return null;
        }
    }
}
