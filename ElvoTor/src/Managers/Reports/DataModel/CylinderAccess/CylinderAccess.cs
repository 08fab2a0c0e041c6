/*
 * Holds two flat row types for access reports whose properties are display strings only, so
 * callers must format every value before assigning it. Every property starts as an empty string,
 * which leaves an unset column blank rather than null. Neither type converts, validates or
 * notifies, and the two share no state and need no call order.
 */
using ElvoTor.DataModel;
using ElvoTor.ValueConverters.CKeys;
using ElvoTor.ValueConverters.Firmwares;
using System;

namespace ElvoTor.Managers.Reports.DataModel.CylinderAccess
{
    public class CylinderKeyAccessReportItem
    {
        /// <summary>
        /// The empty constructor lets report code create a row first and fill its properties one at
        /// a time.
        /// </summary>
        public CylinderKeyAccessReportItem()
        {
        }
        private string _KeyName = "";
        public string KeyName
        {
            get { return _KeyName; }
            set
            {
                // The equality test only skips a redundant store; no change event is raised, so it
                // has no other effect, and assigning null is still accepted.
                if (this._KeyName == value)
                    return;
                _KeyName = value;
            }
        }
        private string _KeyMark = "";
        public string KeyMark
        {
            get { return _KeyMark; }
            set
            {
                if (this._KeyMark == value)
                    return;
                _KeyMark = value;
            }
        }
        /// <summary>
        /// Side is free text here; nothing in this type limits which values it may hold.
        /// </summary>
        private string _Side = "";
        public string Side
        {
            get { return _Side; }
            set
            {
                if (this._Side == value)
                    return;
                _Side = value;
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
        private string _KeyHolderName = "";
        public string KeyHolderName
        {
            get { return _KeyHolderName; }
            set
            {
                if (this._KeyHolderName == value)
                    return;
                _KeyHolderName = value;
            }
        }
      
    }
    public class KeyCylinderAccessReportItem
    {
        /// <summary>
        /// Like the other row type, this one is built empty and filled property by property.
        /// </summary>
        public KeyCylinderAccessReportItem()
        {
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
        private string _Side = "";
        public string Side
        {
            get { return _Side; }
            set
            {
                if (this._Side == value)
                    return;
                _Side = value;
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

        /// <summary>
        /// AltMarking is a second marking column kept apart from Marking; both default to an empty
        /// string.
        /// </summary>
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
        private string _Type = "";
        public string Type
        {
            get { return _Type; }
            set
            {
                if (this._Type == value)
                    return;
                _Type = value;
            }
        }
    }
}
