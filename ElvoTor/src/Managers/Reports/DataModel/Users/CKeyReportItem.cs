/*
 * Builds a report row for one CKey. Status, user assignment, type and firmware version are turned
 * into text by value converters, and name and marking are copied as they are. The status colour is
 * stored as a colour string rather than a brush, so the row holds only strings. Unlike the other
 * report rows, its fields start as null, and its setters assign without comparing.
 */
using ElvoTor.DataModel;
using ElvoTor.ValueConverters.CKeys;
using ElvoTor.ValueConverters.Cylinders;
using ElvoTor.ValueConverters.Firmwares;
using System;
using System.Text;

namespace ElvoTor.Managers.Reports.DataModel.Users
{
    public class CKeyReportItem
    {
        public CKeyReportItem(CKey ckey)
        {
            // The status text converter receives the whole CKey, while the brush converter below
            // receives only ckey.Status.
            this.Status = (string)new CKeyStatusToStringConverter().Convert(ckey, null, null, null);
            this.Name = ckey.Name;
            this.Marking = ckey.Marking;
            // IDUser holds the converter's text for the assigned user, not the raw ID.
            this.IDUser = (string)new UserAssignedToStringConverter().Convert(ckey.IDUser, null, null, null);
            this.Type = (string)new CKeyTypeToStringConverter().Convert(ckey.Type, null, null, null);
            this.FirmwareVersion = (string)new FirmwareVersionToStringConverter().Convert(ckey.FirmwareVersion, null, null, null);
            // The brush must be a SolidColorBrush, or the cast throws. Color.ToString gives the
            // ARGB hex form, so opaque red becomes "#FFFF0000".
            this.ForegroundColor = ((System.Windows.Media.SolidColorBrush)new CKeyStatusToBrushConverter().Convert(ckey.Status, null, null, null)).Color.ToString();
        }
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
            }
        }
        private string _Marking;
        public string Marking
        {
            get { return _Marking; }
            set
            {
                _Marking = value;
            }
        }
        private string _IDUser;
        public string IDUser
        {
            get { return _IDUser; }
            set
            {
                _IDUser = value;
            }
        }
        private string _Status;
        public string Status
        {
            get { return _Status; }
            set
            {
                _Status= value;
            }
        }
        private string _Type;
        public string Type
        {
            get { return _Type; }
            set
            {
                _Type = value;
            }
        }
        private string _ForegroundColor;
        public string ForegroundColor
        {
            get { return _ForegroundColor; }
            set
            {
                _ForegroundColor = value;
            }
        }
        private string _FirmwareVersion;
        public string FirmwareVersion
        {
            get { return _FirmwareVersion; }
            set
            {
                _FirmwareVersion = value;
            }
        }
    }
}
