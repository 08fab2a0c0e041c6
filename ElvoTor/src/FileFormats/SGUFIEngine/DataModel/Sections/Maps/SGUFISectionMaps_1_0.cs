/*
 * Holds one Maps section record at format version 1.0 and fills it from a stream. Read lets the
 * base SGUFISectionData read its part. Then, if CanReadMoreFields allows version 1.0, it reads
 * twenty-eight values in the same order the properties are declared. Every property is a plain
 * wrapper around its backing field, so each value is kept exactly as read.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Maps
{
    /// <summary>
    /// Tags the class with the Maps section type and version 1, 0.
    /// </summary>
    [SGUFISectionDataClass(Types.SGUFISectionType.Maps, 1, 0)]
    public class SGUFISectionMaps_1_0 : SGUFISectionData
    {
        /// <summary>
        /// AddInfo is the first value read after the base data, so it opens this section's own
        /// fields in the stream.
        /// </summary>
        private string addInfo;
        public string AddInfo
        {
            get { return addInfo; }
            set { addInfo = value; }
        }


        private int idSystem;
        public int IDSystem
        {
            get { return idSystem; }
            set { idSystem = value; }
        }


        private int iDPanel;
        public int PID
        {
            get { return iDPanel; }
            set { iDPanel = value; }
        }


        private int iDMap;
        public int IDMap
        {
            get { return iDMap; }
            set { iDMap = value; }
        }

        /// <summary>
        /// Holds the raw bytes returned by ReadImage; nothing in this class decodes or checks them.
        /// </summary>
        private byte[] image;
        public byte[] Image
        {
            get { return image; }
            set { image = value; }
        }

        private string mapName;
        public string MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// IsLastVersion, FromVersion and ToVersion are read one after another, and Read never
        /// checks them against each other.
        /// </summary>
        private bool isLastVersion;
        public bool IsLastVersion
        {
            get { return isLastVersion; }
            set { isLastVersion = value; }
        }

        private int fromVersion;
        public int FromVersion
        {
            get { return fromVersion; }
            set { fromVersion = value; }
        }

        private int toVersion;
        public int ToVersion
        {
            get { return toVersion; }
            set { toVersion = value; }
        }

        private int mapZoom;
        public int MapZoom
        {
            get { return mapZoom; }
            set { mapZoom = value; }
        }

        /// <summary>
        /// ScrollLeft and ScrollTop are read as a pair between MapZoom and ZoomDoors, and both are
        /// stored as read.
        /// </summary>
        private int scrollRight;
        public int ScrollLeft
        {
            get { return scrollRight; }
            set { scrollRight = value; }
        }

        private int scrollBottom;
        public int ScrollTop
        {
            get { return scrollBottom; }
            set { scrollBottom = value; }
        }

        private int zoomDoors;
        public int ZoomDoors
        {
            get { return zoomDoors; }
            set { zoomDoors = value; }
        }

        private int realZoomDoors;
        public int RealZoomDoors
        {
            get { return realZoomDoors; }
            set { realZoomDoors = value; }
        }

        /// <summary>
        /// The key list bounds are read as four integers in a row: left, top, width, then height.
        /// </summary>
        private int keyListLeft;
        public int KeyListLeft
        {
            get { return keyListLeft; }
            set { keyListLeft = value; }
        }

        private int keyListTop;
        public int KeyListTop
        {
            get { return keyListTop; }
            set { keyListTop = value; }
        }

        private int keyListWidth;
        public int KeyListWidth
        {
            get { return keyListWidth; }
            set { keyListWidth = value; }
        }

        private int keyListHeight;
        public int KeyListHeight
        {
            get { return keyListHeight; }
            set { keyListHeight = value; }
        }

        /// <summary>
        /// The door list bounds follow the same order as the key list: left, top, width, height.
        /// </summary>
        private int doorListLeft;
        public int DoorListLeft
        {
            get { return doorListLeft; }
            set { doorListLeft = value; }
        }

        private int doorListTop;
        public int DoorListTop
        {
            get { return doorListTop; }
            set { doorListTop = value; }
        }

        private int doorListWidth;
        public int DoorListWidth
        {
            get { return doorListWidth; }
            set { doorListWidth = value; }
        }

        private int doorListHeight;
        public int DoorListHeight
        {
            get { return doorListHeight; }
            set { doorListHeight = value; }
        }

        private int personLeft;
        public int PersonLeft
        {
            get { return personLeft; }
            set { personLeft = value; }
        }

        private int personTop;
        public int PersonTop
        {
            get { return personTop; }
            set { personTop = value; }
        }

        /// <summary>
        /// For the person area the stream gives height before width, unlike the key and door lists,
        /// so PersonHeight is read before PersonWidth.
        /// </summary>
        private int personHeight;
        public int PersonHeight
        {
            get { return personHeight; }
            set { personHeight = value; }
        }

        private int personWidth;
        public int PersonWidth
        {
            get { return personWidth; }
            set { personWidth = value; }
        }

        private int posSheet;
        public int PosSheet
        {
            get { return posSheet; }
            set { posSheet = value; }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // When CanReadMoreFields returns false, all properties keep their defaults: null for
            // the strings and Image, false for IsLastVersion and 0 for the integers.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            // This sequence must match the stream exactly. One read out of place shifts every
            // later value; for example, MapName would then receive the Description string.
            AddInfo = reader.ReadString();
            IDSystem = reader.ReadInteger();
            PID = reader.ReadInteger();
            IDMap = reader.ReadInteger();
            // How much of the stream the image takes is decided inside ReadImage, not by this
            // class.
            Image = reader.ReadImage();
            MapName = reader.ReadString();
            Description = reader.ReadString();
            IsLastVersion = reader.ReadBoolean();
            FromVersion = reader.ReadInteger();
            ToVersion = reader.ReadInteger();
            MapZoom = reader.ReadInteger();
            ScrollLeft = reader.ReadInteger();
            ScrollTop = reader.ReadInteger();
            ZoomDoors = reader.ReadInteger();
            RealZoomDoors = reader.ReadInteger();
            KeyListLeft = reader.ReadInteger();
            KeyListTop = reader.ReadInteger();
            KeyListWidth = reader.ReadInteger();
            KeyListHeight = reader.ReadInteger();
            DoorListLeft = reader.ReadInteger();
            DoorListTop = reader.ReadInteger();
            DoorListWidth = reader.ReadInteger();
            DoorListHeight = reader.ReadInteger();
            PersonLeft = reader.ReadInteger();
            PersonTop = reader.ReadInteger();
            PersonHeight = reader.ReadInteger();
            PersonWidth = reader.ReadInteger();
            PosSheet = reader.ReadInteger();
        }
    }
}
