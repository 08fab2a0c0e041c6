/*
 * Holds the system counters section of an SGUFI file in its 1.0 layout: forty values, all integers
 * except one boolean flag. The values are next-ID counters, quantities, hardware ID counters and
 * comment line counts. Read lets the base class read its own part of the stream first. It then
 * asks CanReadMoreFields whether version 1.0 fields may follow, and if so reads every property in
 * one fixed sequence that must match the stream layout.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters
{
    /// <summary>
    /// The attribute tags the class with the SystemCounters section type and the numbers 1 and 0,
    /// the same version this class reads.
    /// </summary>
    [SGUFISectionDataClass(Types.SGUFISectionType.SystemCounters, 1, 0)]
    public class SGUFISectionSystemCounters_1_0 : SGUFISectionData
    {
        //version 1.0
        #region Properties
        public int IDSystem { get; set; }
        public int PIDNextCyl { get; set; }
        public int PIDNextMechPos { get; set; }
        public int PIDNextMechKey { get; set; }
        public int PIDNextElecKey { get; set; }
        public int PIDNextGroup { get; set; }
        public int PIDNextDoor { get; set; }
        public int PIDNextMap { get; set; }
        public int PIDNextCKey { get; set; }
        public int StockCylQty { get; set; }
        public int InstalledCylQty { get; set; }
        public int MechPosQty { get; set; }
        public int MechKeyQty { get; set; }
        public int ElecKeyQty { get; set; }
        public int GroupQty { get; set; }
        public int DoorQty { get; set; }
        public int CKeyQty { get; set; }
        public int NextCylXBlock { get; set; }
        public int NextCylXOffset { get; set; }
        public int NextDoorCylPosition { get; set; }
        public bool IsLastVersion { get; set; }
        public int FromVersion { get; set; }
        public int ToVersion { get; set; }
        public int NextCylHWGRID { get; set; }
        public int NextGroupHWGRID { get; set; }
        public int NextIDDelivery { get; set; }
        public int NextIDOrder { get; set; }
        public int PIDNextKeyProfile { get; set; }
        public int PIDNextCylProfile { get; set; }
        public int NextCKeyHWGRID { get; set; }
        public int NextCylHWUID { get; set; }
        public int NextCKeyHWUID { get; set; }
        public int MechPosCommentLines { get; set; }
        public int DoorCommentLines { get; set; }
        public int StockCylCommentLines { get; set; }
        public int NextIDPerson { get; set; }
        public int NextIDHandOut { get; set; }
        public int NextIDCKeySession { get; set; }
        public int NextPIDCustomConfig { get; set; }
        public int NextMasterCKeyHWUID { get; set; }
        #endregion

        /// <summary>
        /// All properties start at 0 or false and stay that way until Read assigns them.
        /// </summary>
        public SGUFISectionSystemCounters_1_0()
            : base()
        {
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base part comes first in the stream, so it must be read before any field below.
            base.Read(reader, version);
            // When this check fails the method returns at once, so every counter stays 0 and
            // IsLastVersion stays false.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
            {
                return;
            }
            // Each call moves the reader forward, so the order of these lines is the file layout.
            // Swapping or adding a line shifts every later value without raising an error.
            IDSystem = reader.ReadInteger();
            PIDNextCyl = reader.ReadInteger();
            PIDNextMechPos = reader.ReadInteger();
            PIDNextMechKey = reader.ReadInteger();
            PIDNextElecKey = reader.ReadInteger();
            PIDNextGroup = reader.ReadInteger();
            PIDNextDoor = reader.ReadInteger();
            PIDNextMap = reader.ReadInteger();
            PIDNextCKey = reader.ReadInteger();
            StockCylQty = reader.ReadInteger();
            InstalledCylQty = reader.ReadInteger();
            MechPosQty = reader.ReadInteger();
            MechKeyQty = reader.ReadInteger();
            ElecKeyQty = reader.ReadInteger();
            GroupQty = reader.ReadInteger();
            DoorQty = reader.ReadInteger();
            CKeyQty = reader.ReadInteger();
            NextCylXBlock = reader.ReadInteger();
            NextCylXOffset = reader.ReadInteger();
            NextDoorCylPosition = reader.ReadInteger();
            // This is the only boolean in the layout, placed between NextDoorCylPosition and
            // FromVersion. Reading it as an integer would misalign every field after it.
            IsLastVersion = reader.ReadBoolean();
            // FromVersion and ToVersion are stored as read; nothing here compares them with
            // IsLastVersion or with the version argument.
            FromVersion = reader.ReadInteger();
            ToVersion = reader.ReadInteger();
            NextCylHWGRID = reader.ReadInteger();
            NextGroupHWGRID = reader.ReadInteger();
            NextIDDelivery = reader.ReadInteger();
            NextIDOrder = reader.ReadInteger();
            PIDNextKeyProfile = reader.ReadInteger();
            PIDNextCylProfile = reader.ReadInteger();
            NextCKeyHWGRID = reader.ReadInteger();
            NextCylHWUID = reader.ReadInteger();
            NextCKeyHWUID = reader.ReadInteger();
            MechPosCommentLines = reader.ReadInteger();
            DoorCommentLines = reader.ReadInteger();
            StockCylCommentLines = reader.ReadInteger();
            NextIDPerson = reader.ReadInteger();
            NextIDHandOut = reader.ReadInteger();
            NextIDCKeySession = reader.ReadInteger();
            NextPIDCustomConfig = reader.ReadInteger();
            NextMasterCKeyHWUID = reader.ReadInteger();
        }
    }
}
