/*
 * Maps a key-list row type to its report background brush, looked up by resource key in the
 * running WPF application's resources. Electronic and mechanical keys use different brushes for
 * Excel output than for other reports.
 */
using ElvoTor.DataModel.Lists.KeyList;
using System.Windows;
using System.Windows.Media;

namespace ElvoTor.Utils.Keys
{
    public class KeyUtils
    {
        public SolidColorBrush KeyTypeToBackgroundColorForReport(KeyListItemType keyListItemType, bool isExcel)
        {
            // FindResource throws when a brush key is missing from the resources, and the cast
            // throws if the resource is not a SolidColorBrush.
            switch (keyListItemType)
            {
                case KeyListItemType.ElectronicKey:
                    if (isExcel)
                    {
                        return (SolidColorBrush)Application.Current.FindResource("WhiteObjectReportBrush");
                    }
                    return (SolidColorBrush)Application.Current.FindResource("GrayReportBrush");
                case KeyListItemType.KeyLine:
                    return (SolidColorBrush)Application.Current.FindResource("CustomBrush1");
                case KeyListItemType.KeyGroup:
                    return (SolidColorBrush)Application.Current.FindResource("CustomBrush2");
                case KeyListItemType.MechanicalKey:
                    if (isExcel)
                    {
                        return (SolidColorBrush)Application.Current.FindResource("CustomBrush3");
                    }
                    else
                    {
                        return (SolidColorBrush)Application.Current.FindResource("PinkReportBrush");
                    }
                
            }

            // Any other item type gets null.
            return null;
        }
    }
}
