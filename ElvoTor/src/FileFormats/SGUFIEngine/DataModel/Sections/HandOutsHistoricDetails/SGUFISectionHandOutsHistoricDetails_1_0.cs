/*
 * Holds one historic hand-out detail record: six integer identifiers, two DateTime values, two
 * time strings and a short TypeKey. Read calls the SGUFISectionData base first and then, only when
 * CanReadMoreFields accepts level 1.0, reads all eleven values in one fixed order; the 1.1 class
 * extends this record by reading more after them.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOutsHistoricDetails
{
    [SGUFISectionDataClass(Types.SGUFISectionType.HandOutsHistoricDetails, 1, 0)]
    public class SGUFISectionHandOutsHistoricDetails_1_0 : SGUFISectionData
    {
        #region Constructors
        public SGUFISectionHandOutsHistoricDetails_1_0()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        private int _iDSystem;
        private int _iDPerson;
        private int _pIDKey;
        /// <summary>
        /// The old dates are DateTime values, while the matching times are kept separately as
        /// strings in OldInTime and OldOutTime; nothing here combines them.
        /// </summary>
        private DateTime _oldOutDate;
        private DateTime _oldInDate;
        private int _iDHandOut;
        private string _oldInTime;
        private string _oldOutTime;
        private int _pIDMechPos;
        private int _pIDGroup;
        private short _typeKey;
        #endregion Fields

        #region Properties
        public int IDSystem
        {
            get { return _iDSystem; }
            set { _iDSystem = value; }
        }

        public int IDPerson
        {
            get { return _iDPerson; }
            set { _iDPerson = value; }
        }

        public int PIDKey
        {
            get { return _pIDKey; }
            set { _pIDKey = value; }
        }

        public DateTime OldOutDate
        {
            get { return _oldOutDate; }
            set { _oldOutDate = value; }
        }

        public DateTime OldInDate
        {
            get { return _oldInDate; }
            set { _oldInDate = value; }
        }

        public int IDHandOut
        {
            get { return _iDHandOut; }
            set { _iDHandOut = value; }
        }

        public string OldInTime
        {
            get { return _oldInTime; }
            set { _oldInTime = value; }
        }

        public string OldOutTime
        {
            get { return _oldOutTime; }
            set { _oldOutTime = value; }
        }

        public int PIDMechPos
        {
            get { return _pIDMechPos; }
            set { _pIDMechPos = value; }
        }

        public int PIDGroup
        {
            get { return _pIDGroup; }
            set { _pIDGroup = value; }
        }

        public short TypeKey
        {
            get { return _typeKey; }
            set { _typeKey = value; }
        }

        #endregion Properties

        #region Methods
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // When the 1.0 check fails every property keeps its default: 0 for the numbers,
            // DateTime.MinValue for the dates and null for the strings.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
            {
                return;
            }

            // The read order is the stream layout: three integers, out date before in date, an
            // integer, then in time before out time, two integers and a short. The dates run
            // out-then-in but the strings in-then-out, so reordering any line shifts every later
            // value.
            IDSystem = reader.ReadInteger();
            IDPerson = reader.ReadInteger();
            PIDKey = reader.ReadInteger();
            OldOutDate = reader.ReadDateTime();
            OldInDate = reader.ReadDateTime();
            IDHandOut = reader.ReadInteger();
            OldInTime = reader.ReadString();
            OldOutTime = reader.ReadString();
            PIDMechPos = reader.ReadInteger();
            PIDGroup = reader.ReadInteger();
            TypeKey = reader.ReadShort();
        }
        #endregion Methods
    }
}
