/*
 * Reads one version 1.0 CylsDoors record of five integers and one boolean. Read lets the
 * SGUFISectionData base read first. Only if CanReadMoreFields accepts version 1.0 does it go on to
 * read its own fields, in a fixed order. If the check fails, nothing is read and the record keeps
 * its defaults.
 */
#region Using directives

using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;

#endregion Using directives

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CylsDoors
{
    [SGUFISectionDataClass(SGUFISectionType.CylsDoors, 1, 0)]
    public class SGUFISectionCylsDoors_1_0 : SGUFISectionData
    {
        #region Variables

        private int _idSystem;
        private int _pidDoor;
        private int _pidCyl;
        private bool _isLastVersion;
        private int _fromVersion;
        private int _toVersion;

        #endregion Variables

        #region Constructors

        public SGUFISectionCylsDoors_1_0() : base()
        {
        }

        #endregion Constructors

        #region Properties

        public int IDSystem { get => _idSystem; set => _idSystem = value; }
        public int PIDDoor { get => _pidDoor; set => _pidDoor = value; }
        public int PIDCyl { get => _pidCyl; set => _pidCyl = value; }
        public bool IsLastVersion { get => _isLastVersion; set => _isLastVersion = value; }
        public int FromVersion { get => _fromVersion; set => _fromVersion = value; }
        public int ToVersion { get => _toVersion; set => _toVersion = value; }

        #endregion Properties

        #region Methods

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            #region Added in CheckVersion: 1.0

            // Returning here leaves every property at its default: 0 for the five integers and
            // false for IsLastVersion.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
            {
                return;
            }

            // The stream order is int, int, int, bool, int, int; moving any of these calls shifts
            // every later field to the wrong property.
            IDSystem = reader.ReadInteger();
            PIDDoor = reader.ReadInteger();
            PIDCyl = reader.ReadInteger();
            IsLastVersion = reader.ReadBoolean();
            FromVersion = reader.ReadInteger();
            ToVersion = reader.ReadInteger();

            #endregion Added in CheckVersion: 1.0

        }

        #endregion Methods
    }
}
