/*
 * Reads one version 1.0 DoorByPerson record of four integers followed by one short. As in the
 * other section classes, base.Read runs first. A CanReadMoreFields check for version 1.0 then
 * decides whether this record's own fields are read. When the check is false, the method returns
 * and all five properties stay 0.
 */
#region Using directives

using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;

#endregion Using directives

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.DoorByPerson
{
    [SGUFISectionDataClass(SGUFISectionType.DoorByPerson, 1, 0)]
    public class SGUFISectionDoorByPersons_1_0 : SGUFISectionData
    {
        #region Variables

        private int _idSystem;
        private int _idPerson;
        private int _pidDoor;
        private int _numX;
        private short _typeCylDoor;

        #endregion Variables

        #region Constructors

        public SGUFISectionDoorByPersons_1_0() : base()
        {
        }

        #endregion Constructors

        #region Properties

        public int IDSystem { get => _idSystem; set => _idSystem = value; }
        public int IDPerson { get => _idPerson; set => _idPerson = value; }
        public int PIDDoor { get => _pidDoor; set => _pidDoor = value; }
        public int NumX { get => _numX; set => _numX = value; }
        public short TypeCylDoor { get => _typeCylDoor; set => _typeCylDoor = value; }

        #endregion Properties

        #region Methods

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            #region Added in CheckVersion: 1.0

            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
            {
                return;
            }

            // The order is four ReadInteger calls followed by one ReadShort; the short comes last,
            // so TypeCylDoor must stay a short read at the end or the record boundary moves.
            IDSystem = reader.ReadInteger();
            IDPerson = reader.ReadInteger();
            PIDDoor = reader.ReadInteger();
            NumX = reader.ReadInteger();
            TypeCylDoor = reader.ReadShort();

            #endregion Added in CheckVersion: 1.0

        }

        #endregion Methods
    }
}
