/*
 * Holds one door-by-person record of section format 1.1 and fills it in Read, which first lets the
 * base class read its part and then reads four values from the same stream.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.DoorByPerson
{
    [SGUFISectionDataClass(SGUFISectionType.DoorByPerson, 1, 1)]
    public class SGUFISectionDoorByPersons_1_1 : SGUFISectionData
    {
        private int _iDSystem;
        private int _iDPerson;
        private int _xBlock;
        private byte[] _x;

        public SGUFISectionDoorByPersons_1_1() : base() { }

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

        public int XBlock
        {
            get { return _xBlock; }
            set { _xBlock = value; }
        }

        public byte[] X
        {
            get { return _x; }
            set { _x = value; }
        }


        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Every time overriding, call base first.
            base.Read(reader, version);

            // If CanReadMoreFields rejects 1.1, Read stops here and the four properties keep their
            // defaults: zero for the integers and null for X.
            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
                return;

            // The reads must stay in this order, three integers then X, because each one consumes
            // the next value in the stream.
            this.IDSystem = reader.ReadInteger();
            this.IDPerson = reader.ReadInteger();
            this.XBlock = reader.ReadInteger();
            this.X = reader.ReadStringAsBytes();
        }
    }
}
