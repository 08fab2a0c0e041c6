/*
 * Reads one version 1.0 CylsPositions record: five integers, one 16-bit short and one boolean. As
 * in the other section classes, base.Read runs first, and then a CanReadMoreFields check for
 * version 1.0 decides whether this record's own fields are read. If the check is false, the method
 * returns and every property keeps its default value.
 */
#region Using directives

using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;

#endregion Using directives

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CylsPositions
{
    [SGUFISectionDataClass(SGUFISectionType.CylsPositions, 1, 0)]
    public class SGUFISectionCylsPositions_1_0 : SGUFISectionData
    {
        #region Variables

        private int _idSystem;
        private int _cylPosition;
        private short _elementType;
        private int _elementPID;
        private bool _isLastVersion;
        private int _fromVersion;
        private int _toVersion;

        #endregion Variables

        #region Constructors

        public SGUFISectionCylsPositions_1_0() : base()
        {
        }

        #endregion Constructors

        #region Properties

        public int IDSystem { get => _idSystem; set => _idSystem = value; }
        public int CylPosition { get => _cylPosition; set => _cylPosition = value; }
        public short ElementType { get => _elementType; set => _elementType = value; }
        public int ElementPID { get => _elementPID; set => _elementPID = value; }
        public bool IsLastVersion { get => _isLastVersion; set => _isLastVersion = value; }
        public int FromVersion { get => _fromVersion; set => _fromVersion = value; }
        public int ToVersion { get => _toVersion; set => _toVersion = value; }

        #endregion Properties

        #region Methods

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            #region Added in CheckVersion: 1.0

            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
            {
                // Leaves all properties at their defaults: 0 for the integers and ElementType, and
                // false for IsLastVersion.
                return;
            }

            IDSystem = reader.ReadInteger();
            CylPosition = reader.ReadInteger();
            // ElementType is the only short in the record and is read between two integer reads,
            // so changing it to ReadInteger, or ElementPID to ReadShort, would misalign ElementPID
            // and every field after it.
            ElementType = reader.ReadShort();
            ElementPID = reader.ReadInteger();
            IsLastVersion = reader.ReadBoolean();
            FromVersion = reader.ReadInteger();
            ToVersion = reader.ReadInteger();
            #endregion Added in CheckVersion: 1.0

        }

        #endregion Methods
    }
}
