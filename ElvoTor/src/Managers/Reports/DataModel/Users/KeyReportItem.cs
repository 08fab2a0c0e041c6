/*
 * Turns one key list entry into a flat report row for Telerik Reporting, holding display strings,
 * icon bytes, color strings and padding units. The constructor reads each value from the adapter
 * once and passes most of them through WPF value converters. Each converter's Convert is called
 * directly with null target type, parameter and culture, and the result is cast to the type the
 * property needs. The item type picks the icon column, background and indentation, and a Broken or
 * Lost status replaces the background.
 */
using System;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.ValueConverters.Firmwares;
using ElvoTor.ValueConverters.Keys;
using ElvoTor.ValueConverters.Persons;
using ElvoTor.Utils.UI;
using ElvoTor.Utils.Keys;
using ElvoTor.Types.Keys;

namespace ElvoTor.Managers.Reports.DataModel.Users
{
    public class KeyReportItem
    {        public KeyReportItem(KeyListItemAdapter keyListItemAdapter)
        {
            // A new converter is built for each value. The cast assumes Convert returns a string
            // for this input, and a null result stays null.
            Status = (string)(new KeyStatusToStringConverter()).Convert(keyListItemAdapter.Status, null, null, null);
            Name = keyListItemAdapter.Name;
            AltMarking = keyListItemAdapter.AltMarking;
            Marking = keyListItemAdapter.Marking;
            KeyHolderFirstName = keyListItemAdapter.KeyHolderFirstName;
            KeyHolderLastName = keyListItemAdapter.KeyHolderLastName;
            KeyHolderFullName = keyListItemAdapter.KeyHolderFullName;
            // Hand-out, hand-in, validity, remote-update and revalidation times share the full
            // date-time format. LastDSTUpdate below uses the variant without seconds.
            HandOutDateTime = (string)(new DateTimeToStringConverter()).Convert(keyListItemAdapter.HandOutDateTime, null, null, null);
            HandInDateTime = (string)(new DateTimeToStringConverter()).Convert(keyListItemAdapter.HandInDateTime, null, null, null);
            DeviceType = (string)(new KeyDeviceTypeToStringConverter()).Convert(keyListItemAdapter.DeviceType, null, null, null);
            LastDSTUpdate = (string)(new DateTimeNoSecondsToStringConverter()).Convert(keyListItemAdapter.LastDSTUpdate, null, null, null);
            ArticleNumber = keyListItemAdapter.ArticleNumber;
            // The icon converter gets the whole adapter, not just its item type. Its result is
            // cast to BitmapImage and stored as bytes so the report can embed it. Type holds this
            // icon for every row.
            Type = new BitMapImageUtils().ImageToByte((System.Windows.Media.Imaging.BitmapImage)(new KeyListTypeToIconConverter()).Convert(keyListItemAdapter, null, null, null));

            // Type1, Type2 and Type3 hold the same icon bytes as Type, but only for the matching
            // item types: key lines, mechanical keys or key groups, and electronic keys. The other
            // two stay null, so a report can show the icon in a per-type column.
            if (keyListItemAdapter.ID.ItemType == KeyListItemType.KeyLine)
            {
                Type1 = new BitMapImageUtils().ImageToByte((System.Windows.Media.Imaging.BitmapImage)(new KeyListTypeToIconConverter()).Convert(keyListItemAdapter, null, null, null));
            }

            // Mechanical keys and key groups share the Type2 column.
            if (keyListItemAdapter.ID.ItemType == KeyListItemType.MechanicalKey || keyListItemAdapter.ID.ItemType == KeyListItemType.KeyGroup)
            {
                Type2 = new BitMapImageUtils().ImageToByte((System.Windows.Media.Imaging.BitmapImage)(new KeyListTypeToIconConverter()).Convert(keyListItemAdapter, null, null, null));
            }

            if (keyListItemAdapter.ID.ItemType == KeyListItemType.ElectronicKey)
            {
                Type3 = new BitMapImageUtils().ImageToByte((System.Windows.Media.Imaging.BitmapImage)(new KeyListTypeToIconConverter()).Convert(keyListItemAdapter, null, null, null));
            }

            // The same item type is looked up twice. The call with false feeds BackgroundColor and
            // the call with true feeds BackgroundColorForExcel. WPF Color.ToString gives a hex
            // string such as #FF112233.
            BackgroundColor = (new KeyUtils()).KeyTypeToBackgroundColorForReport(keyListItemAdapter.ID.ItemType, false).Color.ToString();
            BackgroundColorForExcel = (new KeyUtils()).KeyTypeToBackgroundColorForReport(keyListItemAdapter.ID.ItemType, true).Color.ToString();

            // Broken or Lost keys override both backgrounds with the application resource
            // "Color.Status.Lost", so the Excel color matches as well. This needs a running WPF
            // Application, and FindResource throws if the key is not found.
            if (keyListItemAdapter.Status == KeyStatus.Broken || keyListItemAdapter.Status == KeyStatus.Lost)
            {
                BackgroundColor = ((System.Windows.Media.SolidColorBrush)System.Windows.Application.Current.FindResource("Color.Status.Lost")).Color.ToString();
                BackgroundColorForExcel = BackgroundColor;
            }
       
            // The type brush depends only on the item type, not on the status override above.
            TypeColor = ((System.Windows.Media.SolidColorBrush)(new KeyListTypeToBrushConverter()).Convert(keyListItemAdapter.ID.ItemType, null, null, null)).Color.ToString();

            ValidityMode = (string)(new KeyValidityTypeToStringConverter()).Convert(keyListItemAdapter.ValidityMode, null, null, null);
            ValidityFrom = (string)(new DateTimeToStringConverter()).Convert(keyListItemAdapter.ValidityFrom, null, null, null);
            ValidityTo = (string)(new DateTimeToStringConverter()).Convert(keyListItemAdapter.ValidityTo, null, null, null);
            LastRemoteUpdate = (string)(new DateTimeToStringConverter()).Convert(keyListItemAdapter.LastRemoteUpdate, null, null, null);
            RevalidationTo = (string)(new DateTimeToStringConverter()).Convert(keyListItemAdapter.RevalidationTo, null, null, null);
            FirmwareVersion = (string)(new FirmwareVersionToStringConverter()).Convert(keyListItemAdapter.FirmwareVersion, null, null, null);


            // The padding values give the rows a visible hierarchy. A key line sits at 0/3 points,
            // mechanical keys and key groups at 10/5, and electronic keys at 20/15. Any other item
            // type falls back to the key line values.
            switch (keyListItemAdapter.ID.ItemType)
            {
                case KeyListItemType.KeyLine:
                    PaddingLeftExternal = Telerik.Reporting.Drawing.Unit.Point(0);
                    PaddingLeft = Telerik.Reporting.Drawing.Unit.Point(3);
                    break;
                case KeyListItemType.MechanicalKey:
                    PaddingLeftExternal = Telerik.Reporting.Drawing.Unit.Point(10);
                    PaddingLeft = Telerik.Reporting.Drawing.Unit.Point(5);
                    break;
                case KeyListItemType.ElectronicKey:
                    PaddingLeftExternal = Telerik.Reporting.Drawing.Unit.Point(20);
                    PaddingLeft = Telerik.Reporting.Drawing.Unit.Point(15);
                    break;
                case KeyListItemType.KeyGroup:
                    PaddingLeftExternal = Telerik.Reporting.Drawing.Unit.Point(10);
                    PaddingLeft = Telerik.Reporting.Drawing.Unit.Point(5);
                    break;
                default:
                    PaddingLeftExternal = Telerik.Reporting.Drawing.Unit.Point(0);
                    PaddingLeft = Telerik.Reporting.Drawing.Unit.Point(3);
                    break;
            }

            // The foreground comes from the status alone, so a Lost key gets both the status
            // background and its status text color.
            ForegroundColor = ((System.Windows.Media.SolidColorBrush)(new KeyStatusToBrushConverter()).Convert(keyListItemAdapter.Status, null, null, null)).Color.ToString();
        }

        public string Name { get; set; } = null!;
        public string SecondName { get; set; } = null!;
        public string Marking { get; set; } = null!;
        public string AltMarking { get; set; } = null!;
        public string Status { get; set; } = null!;
        /// <summary>
        /// The byte array properties have no initializer. Type1 to Type3 stay null unless the
        /// constructor's item type check matched.
        /// </summary>
        public byte[] Type { get; set; }
        public byte[] Type1 { get; set; }
        public byte[] Type2 { get; set; }
        public byte[] Type3 { get; set; }
        public string TypeColor { get; set; } = null!;
        public string KeyHolderFirstName { get; set; } = null!;
        public string KeyHolderLastName { get; set; } = null!;
        public string KeyHolderFullName { get; set; } = null!;
        public string HandOutDateTime { get; set; } = null!;
        public string HandInDateTime { get; set; } = null!;
        public String DeviceType { get; set; } = null!;
        public string LastDSTUpdate { get; set; } = null!;
        public string ArticleNumber { get; set; } = null!;
        public string BackgroundColor { get; set; } = null!;
        public string ForegroundColor { get; set; } = null!;
        /// <summary>
        /// Both padding values are Telerik points and are set in every branch of the switch above.
        /// </summary>
        public Telerik.Reporting.Drawing.Unit PaddingLeft { get; set; }
        public Telerik.Reporting.Drawing.Unit PaddingLeftExternal { get; set; }
        public string BackgroundColorForExcel { get; set; } = null!;
        public string ValidityMode { get; set; } = null!;
        public string ValidityFrom { get; set; } = null!;
        public string ValidityTo { get; set; } = null!;
        public string LastRemoteUpdate { get; set; } = null!;
        public string RevalidationTo { get; set; } = null!;
        public string FirmwareVersion { get; set; } = null!;
    }


}
