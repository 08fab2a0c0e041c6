/*
 * Maps a ListNodeState value to one of two bitmaps, for the opened or the closed look of a list
 * node. The constructor fetches both images from the application resources once, and Convert only
 * picks between them. Binding back is not supported.
 */
using ElvoTor.Types.Lists;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ElvoTor.ValueConverters.Keys
{
    public class KeyListNodeStateToNodeConverter : IValueConverter
    {
        public KeyListNodeStateToNodeConverter()
        {
            // FindResource runs against the current Application, so the converter can only be
            // built while one exists. Each key must name a BitmapImage, or the cast throws.
            OpenedNode = (BitmapImage)System.Windows.Application.Current.FindResource("ListNode_Opened");
            ClosedNode = (BitmapImage)System.Windows.Application.Current.FindResource("ListNode_Closed");
        }
        
        private BitmapImage _OpenedNode;
        public BitmapImage OpenedNode
        {
            get { return _OpenedNode; }
            set { _OpenedNode = value; }
        }

        private BitmapImage _ClosedNode;
        public BitmapImage ClosedNode
        {
            get { return _ClosedNode; }
            set { _ClosedNode = value; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The exact type test means that an integer or a value of any other enum type gives
            // null, not an image.
            if (value == null || value.GetType() != typeof(ListNodeState))
                return null;
            
            switch ((ListNodeState)value)
            {
                case ListNodeState.Opened:
                    return OpenedNode;

                case ListNodeState.Closed:
                    return ClosedNode;

                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("This method is not supposed to be called.");
        }
    }
}
