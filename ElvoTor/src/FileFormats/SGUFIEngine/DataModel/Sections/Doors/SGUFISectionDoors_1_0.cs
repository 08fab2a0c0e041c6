/*
 * Holds one door record of section format 1.0, filled by Read from a stream after the base class
 * reads its own part. The twenty-four fields are read one after another in the order they are
 * declared, mixing strings, integers, booleans and one short, so that order fixes the stream
 * layout. Each property is a plain get and set over its field with no checks.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Doors
{
    [SGUFISectionDataClass(SGUFISectionType.Doors, 1, 0)]
    public class SGUFISectionDoors_1_0 : SGUFISectionData
    {
        /// <summary>
        /// IUID is read before IDSystem, whereas the door-by-person and cylinder position records
        /// start with IDSystem.
        /// </summary>
        private string _iUID;
        private int _iDSystem;
        private int _iDDoor;
        private string _description;
        private int _cylinders;
        private int _pID;
        private bool _isLastVersion;
        private int _fromVersion;
        private int _toVersion;
        private int _iDOrder;
        private int _pIDMap;
        private int _mapPosLeft;
        private int _mapPosTop;
        private int _iDDelivery;
        private bool _isComment;
        private int _flags;
        private string _doorNo;
        private string _doorName;
        private string _doorType;
        private int _doorPosition;
        private bool _locked;
        private int _cylCommentLines;
        private int _nextITCode;
        private short _deletedStatus;

        /// <summary>
        /// The constructor sets no fields, so until Read fills them every string is null and every
        /// number zero.
        /// </summary>
        public SGUFISectionDoors_1_0() : base() { }

        public string IUID
        {
            get { return _iUID; }
            set { _iUID = value; }
        }

        public int IDSystem
        {
            get { return _iDSystem; }
            set { _iDSystem = value; }
        }

        public int IDDoor
        {
            get { return _iDDoor; }
            set { _iDDoor = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public int Cylinders
        {
            get { return _cylinders; }
            set { _cylinders = value; }
        }

        public int PID
        {
            get { return _pID; }
            set { _pID = value; }
        }

        public bool IsLastVersion
        {
            get { return _isLastVersion; }
            set { _isLastVersion = value; }
        }

        public int FromVersion
        {
            get { return _fromVersion; }
            set { _fromVersion = value; }
        }

        public int ToVersion
        {
            get { return _toVersion; }
            set { _toVersion = value; }
        }

        public int IDOrder
        {
            get { return _iDOrder; }
            set { _iDOrder = value; }
        }

        public int PIDMap
        {
            get { return _pIDMap; }
            set { _pIDMap = value; }
        }

        public int MapPosLeft
        {
            get { return _mapPosLeft; }
            set { _mapPosLeft = value; }
        }

        public int MapPosTop
        {
            get { return _mapPosTop; }
            set { _mapPosTop = value; }
        }

        public int IDDelivery
        {
            get { return _iDDelivery; }
            set { _iDDelivery = value; }
        }

        public bool IsComment
        {
            get { return _isComment; }
            set { _isComment = value; }
        }

        public int Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        public string DoorNo
        {
            get { return _doorNo; }
            set { _doorNo = value; }
        }

        public string DoorName
        {
            get { return _doorName; }
            set { _doorName = value; }
        }

        public string DoorType
        {
            get { return _doorType; }
            set { _doorType = value; }
        }

        public int DoorPosition
        {
            get { return _doorPosition; }
            set { _doorPosition = value; }
        }

        public bool Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }

        public int CylCommentLines
        {
            get { return _cylCommentLines; }
            set { _cylCommentLines = value; }
        }

        public int NextITCode
        {
            get { return _nextITCode; }
            set { _nextITCode = value; }
        }

        public short DeletedStatus
        {
            get { return _deletedStatus; }
            set { _deletedStatus = value; }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Every time overriding, call base first.
            base.Read(reader, version);

            // If CanReadMoreFields rejects 1.0, Read returns before any field is read, leaving the
            // strings null, the numbers zero and the booleans false.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            // Each of the following reads consumes the next value of the stream, so inserting,
            // removing or reordering a line shifts every later field onto the wrong data.
            this.IUID = reader.ReadString();
            this.IDSystem = reader.ReadInteger();
            this.IDDoor = reader.ReadInteger();
            this.Description = reader.ReadString();
            this.Cylinders = reader.ReadInteger();
            this.PID = reader.ReadInteger();
            // IsLastVersion, FromVersion and ToVersion are read here in the same order and types
            // as in the 1.0 door cylinder position record.
            this.IsLastVersion = reader.ReadBoolean();
            this.FromVersion = reader.ReadInteger();
            this.ToVersion = reader.ReadInteger();
            this.IDOrder = reader.ReadInteger();
            // PIDMap, MapPosLeft and MapPosTop are three consecutive integers stored as given,
            // with no range check, so negative values pass through unchanged.
            this.PIDMap = reader.ReadInteger();
            this.MapPosLeft = reader.ReadInteger();
            this.MapPosTop = reader.ReadInteger();
            this.IDDelivery = reader.ReadInteger();
            // IsComment and Locked, like IsLastVersion, are read with ReadBoolean at fixed
            // positions among the integers.
            this.IsComment = reader.ReadBoolean();
            this.Flags = reader.ReadInteger();
            // The three door text fields come straight from ReadString with no trimming or null
            // checks, so whatever the stream holds is stored as is.
            this.DoorNo = reader.ReadString();
            this.DoorName = reader.ReadString();
            this.DoorType = reader.ReadString();
            this.DoorPosition = reader.ReadInteger();
            this.Locked = reader.ReadBoolean();
            this.CylCommentLines = reader.ReadInteger();
            this.NextITCode = reader.ReadInteger();
            // DeletedStatus is the only short in the record and the last value read.
            this.DeletedStatus = reader.ReadShort();
        }
    }
}
