/*
 * Holds one mechanical-positions section record and fills it from a stream in the 1.0 layout. Read
 * first lets the base section class consume its own part, then asks CanReadMoreFields whether the
 * 1.0 block may be read; if not, every property keeps its default. Otherwise the fields are pulled
 * one after another in a fixed order that the stream layout depends on, and GroupKeyID is
 * normalised at the very end. Later layouts derive from this class and append their fields after
 * this block.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions
{
    /// <summary>
    /// The attribute ties this class to section type MechanicalPositions at version 1.0; the 1.1
    /// and 1.2 subclasses carry their own attributes with the same section type.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.MechanicalPositions, 1, 0)]
    public class SGUFISectionMechanicalPositions_1_0 : SGUFISectionData
    {
        /// <summary>
        /// The constructor sets nothing, so until Read runs an instance holds zeros, false and
        /// nulls, with KeyCode and every string property null.
        /// </summary>
        public SGUFISectionMechanicalPositions_1_0()
        {

        }

        private int f_idSystem;
        public int IDSystem { get { return f_idSystem; } set { f_idSystem = value; } }

        private int f_keyLevel;
        public int KeyLevel { get { return f_keyLevel; } set { f_keyLevel = value; } }

        private int f_master;
        public int Master { get { return f_master; } set { f_master = value; } }

        private int f_keyPosition;
        public int KeyPosition { get { return f_keyPosition; } set { f_keyPosition = value; } }

        private int f_idMechPos;
        public int IDMechPos { get { return f_idMechPos; } set { f_idMechPos = value; } }

        private int f_usaQty;
        public int USAQty { get { return f_usaQty; } set { f_usaQty = value; } }

        private int f_groupQty;
        public int GroupQty { get { return f_groupQty; } set { f_groupQty = value; } }

        private int f_mechQty;
        public int MechQty { get { return f_mechQty; } set { f_mechQty = value; } }

        private int f_elecQty;
        public int ElecQty { get { return f_elecQty; } set { f_elecQty = value; } }

        private int f_ITCode1;
        public int ITCode1 { get { return f_ITCode1; } set { f_ITCode1 = value; } }

        private int f_nextITGroup;
        public int NextITGroup { get { return f_nextITGroup; } set { f_nextITGroup = value; } }

        /// <summary>
        /// The getter returns the stored array itself rather than a copy, so changing its bytes
        /// through KeyCode changes this record.
        /// </summary>
        private byte[] f_keyCode;
        public byte[] KeyCode { get { return f_keyCode; } set { f_keyCode = value; } }

        private short f_calcType;
        public short CalcType { get { return f_calcType; } set { f_calcType = value; } }

        private int f_flags;
        public int Flags { get { return f_flags; } set { f_flags = value; } }

        private short f_status;
        public short Status { get { return f_status; } set { f_status = value; } }

        private short f_keyType;
        public short KeyType { get { return f_keyType; } set { f_keyType = value; } }

        private bool f_locked;
        public bool Locked { get { return f_locked; } set { f_locked = value; } }

        private int f_profileRef;
        public int ProfileRef { get { return f_profileRef; } set { f_profileRef = value; } }

        private int f_firstXBlock;
        public int FirstXBlock { get { return f_firstXBlock; } set { f_firstXBlock = value; } }

        private int f_lastXBlock;
        public int LastXBlock { get { return f_lastXBlock; } set { f_lastXBlock = value; } }

        private string f_iuid;
        public string IUID { get { return f_iuid; } set { f_iuid = value; } }

        private short f_usaType;
        public short USAType { get { return f_usaType; } set { f_usaType = value; } }

        private int f_numDoorsOpened;
        public int NumDoorsOpened { get { return f_numDoorsOpened; } set { f_numDoorsOpened = value; } }

        private int f_PID;
        public int PID { get { return f_PID; } set { f_PID = value; } }

        private int f_mechOrder;
        public int MechOrder { get { return f_mechOrder; } set { f_mechOrder = value; } }

        private int f_mechDeliver;
        public int MechDeliver { get { return f_mechDeliver; } set { f_mechDeliver = value; } }

        private int f_elecOrder;
        public int ElecOrder { get { return f_elecOrder; } set { f_elecOrder = value; } }

        private int f_elecDeliver;
        public int ElecDeliver { get { return f_elecDeliver; } set { f_elecDeliver = value; } }

        private bool f_isLastVersion;
        public bool IsLastVersion { get { return f_isLastVersion; } set { f_isLastVersion = value; } }

        private int f_fromVersion;
        public int FromVersion { get { return f_fromVersion; } set { f_fromVersion = value; } }

        private int f_toVersion;
        public int ToVersion { get { return f_toVersion; } set { f_toVersion = value; } }

        private int f_pidCatalog;
        public int PIDCatalog { get { return f_pidCatalog; } set { f_pidCatalog = value; } }

        private int f_pidProduct;
        public int PIDProduct { get { return f_pidProduct; } set { f_pidProduct = value; } }

        private int f_pidConfig;
        public int PIDConfig { get { return f_pidConfig; } set { f_pidConfig = value; } }

        private int f_usaSingleQty;
        public int USASingleQty { get { return f_usaSingleQty; } set { f_usaSingleQty = value; } }

        private bool f_pickmarked;
        public bool Pickmarked { get { return f_pickmarked; } set { f_pickmarked = value; } }

        private string f_addInfo;
        public string AddInfo { get { return f_addInfo; } set { f_addInfo = value; } }

        private bool f_isComment;
        public bool IsComment { get { return f_isComment; } set { f_isComment = value; } }

        private string f_usaMark;
        public string USAMark { get { return f_usaMark; } set { f_usaMark = value; } }

        private string f_keyName;
        public string KeyName { get { return f_keyName; } set { f_keyName = value; } }

        private string f_keyMark;
        public string KeyMark { get { return f_keyMark; } set { f_keyMark = value; } }

        private string f_altKeyMark;
        public string AltKeyMark { get { return f_altKeyMark; } set { f_altKeyMark = value; } }

        private int f_mechKeyCommentLines;
        public int MechKeyCommentLines { get { return f_mechKeyCommentLines; } set { f_mechKeyCommentLines = value; } }

        private int f_groupCommentLines;
        public int GroupCommentLines { get { return f_groupCommentLines; } set { f_groupCommentLines = value; } }

        private bool f_canModifyKey;
        public bool CanModifyKey { get { return f_canModifyKey; } set { f_canModifyKey = value; } }

        private int f_mechQtySuperlock;
        public int MechQtySuperlock { get { return f_mechQtySuperlock; } set { f_mechQtySuperlock = value; } }

        private short f_state;
        public short State { get { return f_state; } set { f_state = value; } }

        /// <summary>
        /// This is the only string property that Read turns from null into an empty string; the
        /// other strings keep whatever ReadString returns.
        /// </summary>
        private string f_groupKeyID;
        public string GroupKeyID { get { return f_groupKeyID; } set { f_groupKeyID = value; } }

        private int f_missingKeys;
        public int MissingKeys { get { return f_missingKeys; } set { f_missingKeys = value; } }

        private string f_keyMarkCodified;
        public string KeyMarkCodified { get { return f_keyMarkCodified; } set { f_keyMarkCodified = value; } }

        private int f_nextITMechKey;
        public int NextITMechKey { get { return f_nextITMechKey; } set { f_nextITMechKey = value; } }

        private bool f_futurePlanned;
        public bool FuturePlanned { get { return f_futurePlanned; } set { f_futurePlanned = value; } }

        private short f_deletedStatus;
        public short DeletedStatus { get { return f_deletedStatus; } set { f_deletedStatus = value; } }

        /// <summary>
        /// The version argument is forwarded only to base.Read; the check below uses a fixed 1.0
        /// version instead, and each subclass repeats this pattern with its own fixed version after
        /// calling this method.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base section data must come off the stream before the fields below, because each
            // read continues from where the previous one stopped.
            base.Read(reader, version);

            // When this check fails the method returns before any field read, so the stream stays
            // where base.Read left it, and GroupKeyID remains null because the null replacement at
            // the end is skipped too.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
            {
                return;
            }

            // The reads below must stay in exactly this order and with these reader methods:
            // reading a short where an integer is stored, or swapping two lines, shifts the
            // position for every later field and for the subclass reads that follow.
            IDSystem = reader.ReadInteger();
            KeyLevel = reader.ReadInteger();
            Master = reader.ReadInteger();
            KeyPosition = reader.ReadInteger();
            IDMechPos = reader.ReadInteger();
            USAQty = reader.ReadInteger();
            GroupQty = reader.ReadInteger();
            MechQty = reader.ReadInteger();
            ElecQty = reader.ReadInteger();
            ITCode1 = reader.ReadInteger();
            NextITGroup = reader.ReadInteger();
            // KeyCode is the one field read with ReadStringAsBytes, so it is kept as a byte array
            // rather than a string like IUID or KeyName.
            KeyCode = reader.ReadStringAsBytes();
            CalcType = reader.ReadShort();
            Flags = reader.ReadInteger();
            Status = reader.ReadShort();
            KeyType = reader.ReadShort();
            // Boolean fields such as Locked, IsLastVersion and Pickmarked sit between integer and
            // short reads, so the width ReadBoolean consumes is part of the layout as well.
            Locked = reader.ReadBoolean();
            ProfileRef = reader.ReadInteger();
            FirstXBlock = reader.ReadInteger();
            LastXBlock = reader.ReadInteger();
            IUID = reader.ReadString();
            USAType = reader.ReadShort();
            NumDoorsOpened = reader.ReadInteger();
            PID = reader.ReadInteger();
            MechOrder = reader.ReadInteger();
            MechDeliver = reader.ReadInteger();
            ElecOrder = reader.ReadInteger();
            ElecDeliver = reader.ReadInteger();
            IsLastVersion = reader.ReadBoolean();
            // FromVersion and ToVersion are plain integers taken from the record; nothing here
            // compares them with the SGUFIVersion used for the CanReadMoreFields check.
            FromVersion = reader.ReadInteger();
            ToVersion = reader.ReadInteger();
            PIDCatalog = reader.ReadInteger();
            PIDProduct = reader.ReadInteger();
            PIDConfig = reader.ReadInteger();
            USASingleQty = reader.ReadInteger();
            Pickmarked = reader.ReadBoolean();
            AddInfo = reader.ReadString();
            IsComment = reader.ReadBoolean();
            USAMark = reader.ReadString();
            KeyName = reader.ReadString();
            KeyMark = reader.ReadString();
            AltKeyMark = reader.ReadString();
            MechKeyCommentLines = reader.ReadInteger();
            GroupCommentLines = reader.ReadInteger();
            CanModifyKey = reader.ReadBoolean();
            MechQtySuperlock = reader.ReadInteger();
            // GroupKeyID keeps the value read here; only a null is replaced at the end of the
            // method.
            GroupKeyID = reader.ReadString();
            MissingKeys = reader.ReadInteger();
            State = reader.ReadShort();
            KeyMarkCodified = reader.ReadString();
            NextITMechKey = reader.ReadInteger();
            FuturePlanned = reader.ReadBoolean();
            // DeletedStatus is the last field of the 1.0 block; the 1.1 subclass starts reading
            // right after it.
            DeletedStatus = reader.ReadShort();

            // This assignment runs after all reads, so it never affects the stream position. It
            // keeps the GroupKeyID the file held and uses an empty string only when none was read.
            GroupKeyID = GroupKeyID ?? "";
        }
    }
}
