/*
 * Turns one key list entry into a flat report row. Name, markings and key holder names are copied
 * as they are. Status, hand-in and hand-out times and device type are passed through value
 * converters, so the row stores display strings. Line and group entries get a one-letter type
 * code, and every other entry gets its icon as bytes instead. All work happens once in the
 * constructor, so later changes to the source adapter do not update the copied strings, though the
 * adapter itself is kept in Key.
 */
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.ValueConverters.Keys;
using System;
using System.Text;

namespace ElvoTor.Managers.Reports.DataModel.Lockchart
{
    public class LockchartKeyReportItem
    {
        public LockchartKeyReportItem(ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter key)
        {
            this.Name = key.Name;
            this.Marking = key.Marking;
            this.KeyHolderFirstName = key.KeyHolderFirstName;
            this.AltMarking = key.AltMarking;
            this.KeyHolderLastName = key.KeyHolderLastName;
            // The converters are called directly, outside any binding, so target type, parameter
            // and culture are all passed as null. Each result is cast to string, so a converter
            // that returns another type throws InvalidCastException.
            this.Status = (string)new KeyStatusToStringConverter().Convert(key.Status, null, null, null);
            this.HandInDateTime = (string)new DateTimeToStringConverter().Convert(key.HandInDateTime, null, null, null);
            this.HandOutDateTime = (string)new DateTimeToStringConverter().Convert(key.HandOutDateTime, null, null, null);
            this.DeviceType = (string)new KeyDeviceTypeToStringConverter().Convert(key.DeviceType, null, null, null);
            this.KeyHolderFullName = key.KeyHolderFullName;
            this.Key = key;
            // Exactly one of the two type columns is filled. Line and group adapters set ItemType
            // and leave ItemTypeImage null, while every other adapter sets ItemTypeImage and
            // leaves ItemType as an empty string.
            if (key is ElvoTor.DataModel.Lists.KeyList.KeyListItemKeyLineAdapter || key is ElvoTor.DataModel.Lists.KeyList.KeyListItemKeyGroupAdapter)
            {
                // The one-letter code comes from the entry's ID item type, not from the adapter's
                // class.
                this.ItemType = (string)new KeyListTypeToOneLetterStringConverter().Convert(key.ID.ItemType, null, null, null);
            }
            else
            {
                // The icon converter receives the whole adapter and must return a BitmapImage, or
                // the cast throws. The image is then encoded to a byte array so the row holds
                // plain data.
                this.ItemTypeImage = new ElvoTor.Utils.UI.BitMapImageUtils().ImageToByte((System.Windows.Media.Imaging.BitmapImage)new KeyListTypeToIconConverter().Convert(key, null, null, null));
            }

        }
        private string _Name = "";
        public string Name
        {
            get { return _Name; }
            set
            {
                if (this._Name == value)
                    return;
                _Name = value;
            }
        }
        private string _Marking = "";
        public string Marking
        {
            get { return _Marking; }
            set
            {
                if (this._Marking == value)
                    return;
                _Marking = value;
            }
        }
        private string _KeyHolderFirstName = "";
        public string KeyHolderFirstName
        {
            get { return _KeyHolderFirstName; }
            set
            {
                if (this._KeyHolderFirstName == value)
                    return;
                _KeyHolderFirstName = value;
            }
        }
        private string _KeyHolderLastName = "";
        public string KeyHolderLastName
        {
            get { return _KeyHolderLastName; }
            set
            {
                if (this._KeyHolderLastName == value)
                    return;
                _KeyHolderLastName = value;
            }
        }
        private string _AltMarking = "";
        public string AltMarking
        {
            get { return _AltMarking; }
            set
            {
                if (this._AltMarking == value)
                    return;
                _AltMarking = value;
            }
        }
        private string _ItemType = "";
        public string ItemType
        {
            get { return _ItemType; }
            set
            {
                if (this._ItemType == value)
                    return;
                _ItemType = value;
            }
        }


        /// <summary>
        /// There is no default here, so the field stays null for line and group entries.
        /// </summary>
        private byte[] _ItemTypeImage;
        public byte[] ItemTypeImage
        {
            get { return _ItemTypeImage; }
            set
            {
                // For an array, == compares references, so a new array with the same bytes is
                // still stored.
                if (this._ItemTypeImage == value)
                    return;
                _ItemTypeImage = value;
            }
        }
        private string _Status = "";
        public string Status
        {
            get { return _Status; }
            set
            {
                if (this._Status == value)
                    return;
                _Status = value;
            }
        }
        private string _HandInDateTime = "";
        public string HandInDateTime
        {
            get { return _HandInDateTime; }
            set
            {
                if (this._HandInDateTime == value)
                    return;
                _HandInDateTime = value;
            }
        }
        private string _HandOutDateTime = "";
        public string HandOutDateTime
        {
            get { return _HandOutDateTime; }
            set
            {
                if (this._HandOutDateTime == value)
                    return;
                _HandOutDateTime = value;
            }
        }
        private string _DeviceType = "";
        public string DeviceType
        {
            get { return _DeviceType; }
            set
            {
                if (this._DeviceType == value)
                    return;
                _DeviceType = value;
            }
        }
        private string _KeyHolderFullName = "";
        public string KeyHolderFullName
        {
            get { return _KeyHolderFullName; }
            set
            {
                if (this._KeyHolderFullName == value)
                    return;
                _KeyHolderFullName = value;
            }
        }
        /// <summary>
        /// This field keeps a reference to the source adapter, so the row is not a detached copy of
        /// it.
        /// </summary>
        private ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter _Key;
        public ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter Key
        {
            get { return _Key; }
            set
            {
                if (this._Key == value)
                    return;
                _Key = value;
            }
        }
    }
}
