/*
 * Picks the icon for a key-list row from the kind of row adapter it is given. Electronic keys get
 * a bitmap chosen by their status or device type, and mechanical keys get a fixed bitmap. Key
 * lines and key groups get a bitmap drawn from a single letter. When the main slot shows the
 * lockchart fragment, the user's column layout for lockchart keys is checked first and may
 * suppress the line and group icons. The fixed bitmaps are loaded from application resources in
 * the constructor.
 */
using ElvoTor.DataModel;
using ElvoTor.UIModel.Columns;
using ElvoTor.Context;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.Keys;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.UI;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ElvoTor.ValueConverters.Keys
{
    public class KeyListTypeToIconConverter : IValueConverter
    {

        /// <summary>
        /// Each lookup throws if its resource key is missing, and each cast throws if the resource
        /// is not a BitmapImage. All nine keys must therefore exist before the converter is created
        /// from XAML.
        /// </summary>
        public KeyListTypeToIconConverter()
        {
            Key_Key = (BitmapImage)System.Windows.Application.Current.FindResource("Key_Key");
            Key_Broken = (BitmapImage)System.Windows.Application.Current.FindResource("Key_Broken");
            Key_Lost = (BitmapImage)System.Windows.Application.Current.FindResource("Key_Lost");
            Key_Quartz = (BitmapImage)System.Windows.Application.Current.FindResource("Key_Quartz");
            Key_Group = (BitmapImage)System.Windows.Application.Current.FindResource("Key_Group");
            Key_Cutting = (BitmapImage)System.Windows.Application.Current.FindResource("Key_Cutting");
            Key_Master = (BitmapImage)System.Windows.Application.Current.FindResource("Key_Master");
            Key_Temp = (BitmapImage)System.Windows.Application.Current.FindResource("Key_Temp");
            Key_Normal = (BitmapImage)System.Windows.Application.Current.FindResource("Key_Normal");
        }

        private BitmapImage _Key_Key;
        public BitmapImage Key_Key
        {
            get { return _Key_Key; }
            set { _Key_Key = value; }
        }

        private BitmapImage _Key_Broken;
        public BitmapImage Key_Broken
        {
            get { return _Key_Broken; }
            set { _Key_Broken = value; }
        }

        private BitmapImage _Key_Lost;
        public BitmapImage Key_Lost
        {
            get { return _Key_Lost; }
            set { _Key_Lost = value; }
        }

        private BitmapImage _Key_Quartz;
        public BitmapImage Key_Quartz
        {
            get { return _Key_Quartz; }
            set { _Key_Quartz = value; }
        }

        private BitmapImage _Key_Temp;
        public BitmapImage Key_Temp
        {
            get { return _Key_Temp; }
            set { _Key_Temp = value; }
        }

        private BitmapImage _Key_Normal;
        public BitmapImage Key_Normal
        {
            get { return _Key_Normal; }
            set { _Key_Normal = value; }
        }

        private BitmapImage _Key_Group;
        public BitmapImage Key_Group
        {
            get { return _Key_Group; }
            set { _Key_Group = value; }
        }

        private BitmapImage _Key_Cutting;
        public BitmapImage Key_Cutting
        {
            get { return _Key_Cutting; }
            set { _Key_Cutting = value; }
        }

        private BitmapImage _Key_Master;
        public BitmapImage Key_Master
        {
            get { return _Key_Master; }
            set { _Key_Master = value; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            // The fragment manager is resolved on every call, and the column check below applies
            // only while the "Main" slot holds the lockchart fragment.
            if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.Lockchart)
            {
                // Loads the current user's columns for the lockchart key section of the current
                // system and searches them for the key-type column. If that column is absent,
                // key-line and key-group rows return null and show no icon. Key rows still fall
                // through to the checks below.
                if(ServiceLocator.Current.GetService<IColumnsService>().GetColumnsByUser(ColumnsSection.LockchartKeys, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID).Fields.ToList().Find(c => c.Field == UIModel.Columns.Columns.KeyList_Type) == null)
                {
                    if (value is KeyListItemKeyLineAdapter || value is KeyListItemKeyGroupAdapter)
                        return null;
                }
            }

            // Key lines and groups get a bitmap made from a letter through a new BitMapImageUtils
            // instance on each call, not one of the resource bitmaps.
            if (value is KeyListItemKeyLineAdapter) return new BitMapImageUtils().CreateBitmapFromLetter("K");
            if (value is KeyListItemKeyGroupAdapter) return new BitMapImageUtils().CreateBitmapFromLetter("G");

            if (value is KeyListItemElectronicKeyAdapter)
            {
                KeyListItemElectronicKeyAdapter Adapter = value as KeyListItemElectronicKeyAdapter;

                // Status is checked before device type, so a quartz key whose status is Broken
                // shows Key_Broken, not Key_Quartz.
                if (Adapter.UnderlyingElectronicKey.Status == KeyStatus.Broken) return Key_Broken;
                if (Adapter.UnderlyingElectronicKey.Status == KeyStatus.Lost) return Key_Lost;

                if (Adapter.UnderlyingElectronicKey.DeviceType == KeyDeviceType.QuartzKey) return Key_Quartz;
                if (Adapter.UnderlyingElectronicKey.DeviceType == KeyDeviceType.DynamicKey) return Key_Temp;

                // An electronic key that is neither broken, lost, quartz nor dynamic gets the
                // plain key icon.
                return Key_Key;
            }

            if (value is KeyListItemMechanicalKeyAdapter) return Key_Cutting;

            // Any other value, such as an adapter type not tested above, gives null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("This method is not supposed to be called.");
        }
    }
}
