/*
 * Reads version 1.0 of a door cylinder position record: after the base class reads its part, seven
 * values follow in a fixed order. The 1.1 and 1.2 classes derive from this one and call this Read
 * first, so these seven values always come before their own fields in the stream. The post-reader
 * later takes DCPosition, ElementType and ElementPID from the result.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.DoorCylPositions
{
    [SGUFISectionDataClass(SGUFISectionType.DoorCylPositions, 1, 0)]
    public class SGUFISectionDoorCylPositions_1_0 : SGUFISectionData
    {
        private int _iDSystem;
        private int _dCPosition;
        private short _elementType;
        private int _elementPID;
        private bool _isLastVersion;
        private int _fromVersion;
        private int _toVersion;

        public SGUFISectionDoorCylPositions_1_0() : base() { }

        public int IDSystem
        {
            get { return _iDSystem; }
            set { _iDSystem = value; }
        }

        public int DCPosition
        {
            get { return _dCPosition; }
            set { _dCPosition = value; }
        }

        public short ElementType
        {
            get { return _elementType; }
            set { _elementType = value; }
        }

        public int ElementPID
        {
            get { return _elementPID; }
            set { _elementPID = value; }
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

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Every time overriding, call base first.
            base.Read(reader, version);

            // When CanReadMoreFields rejects 1.0, Read returns and every property stays at its
            // default, zero or false.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            this.IDSystem = reader.ReadInteger();
            // The post-reader throws when a DCPosition repeats one already indexed in the same
            // import.
            this.DCPosition = reader.ReadInteger();
            // ElementType is the only short here and is read with ReadShort between integer reads,
            // so it must keep that method to stay in step with the stream.
            this.ElementType = reader.ReadShort();
            this.ElementPID = reader.ReadInteger();
            this.IsLastVersion = reader.ReadBoolean();
            this.FromVersion = reader.ReadInteger();
            this.ToVersion = reader.ReadInteger();
        }
    }
}
