/*
 * Extends the 1.0 record with two integer fields read right after the 1.0 values, since the
 * inherited Read runs first and consumes those before DBKBlock and DBPBlock.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.DoorCylPositions
{
    [SGUFISectionDataClass(SGUFISectionType.DoorCylPositions, 1, 1)]
    public class SGUFISectionDoorCylPositions_1_1 : SGUFISectionDoorCylPositions_1_0
    {
        private int _dbkBlock;
        private int _dbpBlock;

        public SGUFISectionDoorCylPositions_1_1() : base() { }

        public int DBKBlock
        {
            get { return _dbkBlock; }
            set { _dbkBlock = value; }
        }

        public int DBPBlock
        {
            get { return _dbpBlock; }
            set { _dbpBlock = value; }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Every time overriding, call base first.
            base.Read(reader, version);

            // If CanReadMoreFields rejects 1.1, the 1.0 values are still set but DBKBlock and
            // DBPBlock stay zero.
            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
                return;

            this.DBKBlock = reader.ReadInteger();
            this.DBPBlock = reader.ReadInteger();
        }
    }
}
