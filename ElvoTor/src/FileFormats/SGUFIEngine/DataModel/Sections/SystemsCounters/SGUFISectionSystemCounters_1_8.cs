/*
 * Reads the version 1.8 system counters layout, the largest step in the chain. After base.Read
 * consumes every field up to 1.7, a single CanReadMoreFields check against version 1.8 decides
 * whether nineteen more integers follow. They are read in one fixed sequence that mixes PID
 * counters with block and offset pairs, and the order of the reads in Read, not the order of the
 * declarations, defines the stream layout.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters
{
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.Utils.IO;

    [SGUFISectionDataClass(SGUFISectionType.SystemCounters, 1, 8)]
    public class SGUFISectionSystemCounters_1_8 : SGUFISectionSystemCounters_1_7
    {
        /// <summary>
        /// The nineteen backing fields are declared in the same order that Read fills them, which
        /// makes the two easy to compare when a field is added.
        /// </summary>
        private int _pidNextSBBBuilding;
        private int _pidNextSBBGroupLocation;
        private int _pidNextSBBMechStructCyl;
        private int _nextSBBGroupLocationXBlock;
        private int _nextSBBGroupLocationXOffset;
        private int _nextSBBXBlockMechStruct;
        private int _nextSBBXOffsetMechStruct;
        private int _nextSBBXBlockReduction;
        private int _nextSBBXOffsetReduction;
        private int _pidNextSBBRoom;
        private int _pidNextSBBCylinderModel;
        private int _pidNextSBBCatalogItem;
        private int _pidNextSBBKeyProductType;
        private int _pidNextSBBKeyHolder;
        private int _pidNextSBBCylSpecHeader;
        private int _pidNextSBBFloor;
        private int _pidNextSBBCylSpec;
        private int _pidNextSBBRole;
        private int _nextSBBMarkingForMechCyl;

        public SGUFISectionSystemCounters_1_8()
            : base()
        {

        }

        /// <summary>
        /// Each property passes straight through to its field with no validation, so any integer
        /// read from the stream, including a negative one, is stored as it is.
        /// </summary>
        public int PIDNextSBBBuilding { get => _pidNextSBBBuilding; set => _pidNextSBBBuilding = value; }
        public int PIDNextSBBGroupLocation { get => _pidNextSBBGroupLocation; set => _pidNextSBBGroupLocation = value; }
        public int PIDNextSBBMechStructCyl { get => _pidNextSBBMechStructCyl; set => _pidNextSBBMechStructCyl = value; }
        public int NextSBBGroupLocationXBlock { get => _nextSBBGroupLocationXBlock; set => _nextSBBGroupLocationXBlock = value; }
        public int NextSBBGroupLocationXOffset { get => _nextSBBGroupLocationXOffset; set => _nextSBBGroupLocationXOffset = value; }
        public int NextSBBXBlockMechStruct { get => _nextSBBXBlockMechStruct; set => _nextSBBXBlockMechStruct = value; }
        public int NextSBBXOffsetMechStruct { get => _nextSBBXOffsetMechStruct; set => _nextSBBXOffsetMechStruct = value; }
        public int NextSBBXBlockReduction { get => _nextSBBXBlockReduction; set => _nextSBBXBlockReduction = value; }
        public int NextSBBXOffsetReduction { get => _nextSBBXOffsetReduction; set => _nextSBBXOffsetReduction = value; }
        public int PIDNextSBBRoom { get => _pidNextSBBRoom; set => _pidNextSBBRoom = value; }
        public int PIDNextSBBCylinderModel { get => _pidNextSBBCylinderModel; set => _pidNextSBBCylinderModel = value; }
        public int PIDNextSBBCatalogItem { get => _pidNextSBBCatalogItem; set => _pidNextSBBCatalogItem = value; }
        public int PIDNextSBBKeyProductType { get => _pidNextSBBKeyProductType; set => _pidNextSBBKeyProductType = value; }
        public int PIDNextSBBKeyHolder { get => _pidNextSBBKeyHolder; set => _pidNextSBBKeyHolder = value; }
        public int PIDNextSBBCylSpecHeader { get => _pidNextSBBCylSpecHeader; set => _pidNextSBBCylSpecHeader = value; }
        public int PIDNextSBBFloor { get => _pidNextSBBFloor; set => _pidNextSBBFloor = value; }
        public int PIDNextSBBCylSpec { get => _pidNextSBBCylSpec; set => _pidNextSBBCylSpec = value; }
        public int PIDNextSBBRole { get => _pidNextSBBRole; set => _pidNextSBBRole = value; }
        public int NextSBBMarkingForMechCyl { get => _nextSBBMarkingForMechCyl; set => _nextSBBMarkingForMechCyl = value; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // When this check fails, none of the nineteen values is read and on a new instance
            // they all stay 0; classes from 1.9 on still run their own checks afterwards.
            if (!CanReadMoreFields(new SGUFIVersion(1, 8)))
            {
                return;
            }

            PIDNextSBBBuilding = reader.ReadInteger();
            PIDNextSBBGroupLocation = reader.ReadInteger();
            PIDNextSBBMechStructCyl = reader.ReadInteger();
            // Three block and offset pairs follow, each block read directly before its offset:
            // GroupLocation, MechStruct, then Reduction.
            NextSBBGroupLocationXBlock = reader.ReadInteger();
            NextSBBGroupLocationXOffset = reader.ReadInteger();
            NextSBBXBlockMechStruct = reader.ReadInteger();
            NextSBBXOffsetMechStruct = reader.ReadInteger();
            NextSBBXBlockReduction = reader.ReadInteger();
            NextSBBXOffsetReduction = reader.ReadInteger();
            // The remaining nine PID counters and then NextSBBMarkingForMechCyl are read from here
            // on; inserting a new read anywhere in this run would shift every later value by one
            // integer.
            PIDNextSBBRoom = reader.ReadInteger();
            PIDNextSBBCylinderModel = reader.ReadInteger();
            PIDNextSBBCatalogItem = reader.ReadInteger();
            PIDNextSBBKeyProductType = reader.ReadInteger();
            PIDNextSBBKeyHolder = reader.ReadInteger();
            PIDNextSBBCylSpecHeader = reader.ReadInteger();
            PIDNextSBBFloor = reader.ReadInteger();
            PIDNextSBBCylSpec = reader.ReadInteger();
            PIDNextSBBRole = reader.ReadInteger();
            NextSBBMarkingForMechCyl = reader.ReadInteger();
        }
    }
}
