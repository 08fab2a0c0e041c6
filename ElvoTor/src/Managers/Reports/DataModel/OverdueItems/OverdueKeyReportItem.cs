/*
 * Builds one row of an overdue-keys report from an OverdueKeyNotificationListAdapter. It copies
 * the key's name and mark and the holder's name, email and phone. It also formats the hand-out and
 * hand-in times as text. Both times go through DateAndTimeUtils.PrintDateAndShortTime, so the
 * report receives ready-made strings rather than DateTime values. All values are fixed at
 * construction, and the setters only skip stores that would change nothing.
 */
using ElvoTor.DataModel.Lists.OverdueKeyNotificationList;
using ElvoTor.Utils.DateAndTimes;

namespace ElvoTor.Managers.Reports.DataModel.OverdueItems
{
    public class OverdueKeyReportItem
    {
        private string keyName = "";
        private string keyMark = "";
        private string keyHolderName = "";
        /// <summary>
        /// Holds formatted text rather than a time, so any sorting or comparing on this field in
        /// the report works on the string, not on the moment it shows.
        /// </summary>
        private string handOutDateTime = "";
        private string handInDateTime = "";
        private string keyHolderEmail = "";
        private string keyHolderPhone = "";

        /// <summary>
        /// Expects a non-null adapter; reading key.KeyName throws otherwise.
        /// </summary>
        public OverdueKeyReportItem(OverdueKeyNotificationListAdapter key)
        {
            KeyName = key.KeyName;
            KeyMark = key.KeyMark;
            KeyHolderName = key.KeyHolderName;
            KeyHolderEmail = key.KeyHolderEmail;
            KeyHolderPhone = key.KeyHolderPhone;
            // Hand-in is formatted before hand-out. The order has no effect, because the two
            // conversions are independent and each one creates its own DateAndTimeUtils instance.
            HandInDateTime = new DateAndTimeUtils().PrintDateAndShortTime(key.HandInDateTime);
            HandOutDateTime = new DateAndTimeUtils().PrintDateAndShortTime(key.HandOutDateTime);
        }

        public string KeyName
        {
            get
            {
                return keyName;
            }

            set
            {
                // The same change-only store as in the other report rows: setting an equal string
                // leaves the field untouched.
                if (keyName == value) return;

                keyName = value;
            }
        }

        public string KeyMark
        {
            get
            {
                return keyMark;
            }

            set
            {
                if (keyMark == value) return;

                keyMark = value;
            }
        }

        public string KeyHolderName
        {
            get
            {
                return keyHolderName;
            }

            set
            {
                if (keyHolderName == value) return;

                keyHolderName = value;
            }
        }

        public string HandOutDateTime
        {
            get
            {
                return handOutDateTime;
            }

            set
            {
                if (handOutDateTime == value) return;

                handOutDateTime = value;
            }
        }

        public string HandInDateTime
        {
            get
            {
                return handInDateTime;
            }

            set
            {
                if (handInDateTime == value) return;

                handInDateTime = value;
            }
        }

        public string KeyHolderEmail
        {
            get
            {
                return keyHolderEmail;
            }

            set
            {
                if (keyHolderEmail == value) return;

                keyHolderEmail = value;
            }
        }

        public string KeyHolderPhone
        {
            get
            {
                return keyHolderPhone;
            }

            set
            {
                if (keyHolderPhone == value) return;

                keyHolderPhone = value;
            }
        }
    }
}
