/*
 * Maps the Systems section of an SGUFI stream onto a chain of classes, one for each format version
 * from 1.1 to 1.12. Each class derives from the version before it and adds only the fields that
 * version introduced. Each Read override first calls base.Read, so fields come off the stream
 * oldest first. It then asks CanReadMoreFields whether its own version's fields are present and,
 * if so, reads them in a fixed order. Fields that are never reached keep their type defaults:
 * false, 0, null or default(DateTime). SGUFISystemsPostReader then hands the object that was read
 * to the import context as its System data.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Systems
{
    /// <summary>
    /// Ties this type to the Systems section at version 1.12. As the most derived class, an
    /// instance of it can hold every field read by the whole chain.
    /// </summary>
    [SGUFISectionDataClass(Types.SGUFISectionType.Systems, 1, 12)]
    public class SGUFISectionSystems_1_12 : SGUFISectionSystems_1_11
    {
        private bool _CodeVisibility;

        public SGUFISectionSystems_1_12() : base() { }

        public bool CodeVisibility
        {
            get
            {
                return _CodeVisibility;
            }
            set
            {
                _CodeVisibility = value;
            }
        }

        /// <summary>
        /// The version argument is passed down unchanged to base.Read. This level decides about its
        /// own field only through CanReadMoreFields with the fixed version 1.12.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // This must run first because the stream is sequential. All fields up to 1.11 have to
            // be consumed before CodeVisibility's position is reached, and swapping these steps
            // would read an older field's bytes into this property.
            base.Read(reader, version);
            // An early return inside base.Read doesn't stop this method, so this check alone keeps
            // it from reading further. Example: if the check passes for 1.1 through 1.9 and fails
            // from 1.10 on, a 1.12 object ends with ClosedDateTime filled. HasSystemZones,
            // IsSBBSystem, LockSBBUsed and CodeVisibility then stay false.
            if (!CanReadMoreFields(new SGUFIVersion(1, 12))) return;

            CodeVisibility = reader.ReadBoolean();
        }
    }

    [SGUFISectionDataClass(Types.SGUFISectionType.Systems, 1, 11)]
    public class SGUFISectionSystems_1_11 : SGUFISectionSystems_1_10
    {
        private bool _LockSBBUsed;

        public SGUFISectionSystems_1_11() : base() { }

        public bool LockSBBUsed
        {
            get
            {
                return _LockSBBUsed;
            }
            set
            {
                _LockSBBUsed = value;
            }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // When this check fails, the method returns without touching LockSBBUsed, which stays
            // false.
            if (!CanReadMoreFields(new SGUFIVersion(1, 11))) return;

            LockSBBUsed = reader.ReadBoolean();
        }
    }

    [SGUFISectionDataClass(Types.SGUFISectionType.Systems, 1, 10)]
    public class SGUFISectionSystems_1_10 : SGUFISectionSystems_1_9
    {
        private bool _HasSystemZones;
        private bool _IsSBBSystem;

        public SGUFISectionSystems_1_10() : base() { }

        public bool HasSystemZones
        {
            get
            {
                return _HasSystemZones;
            }
            set
            {
                _HasSystemZones = value;
            }
        }

        public bool IsSBBSystem
        {
            get
            {
                return _IsSBBSystem;
            }
            set
            {
                _IsSBBSystem = value;
            }
        }


        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // Both booleans depend on this single 1.10 check, so they are either both read or both
            // left false. The order below is their stream order and must not change.
            if (!CanReadMoreFields(new SGUFIVersion(1, 10))) return;

            HasSystemZones = reader.ReadBoolean();
            IsSBBSystem = reader.ReadBoolean();
        }
    }

    [SGUFISectionDataClass(Types.SGUFISectionType.Systems, 1, 9)]
    public class SGUFISectionSystems_1_9 : SGUFISectionSystems_1_8
    {
        private int _ClosedByUser;
        private DateTime _ClosedDateTime;

        public SGUFISectionSystems_1_9() : base() { }

        public int ClosedByUser
        {
            get
            {
                return _ClosedByUser;
            }
            set
            {
                _ClosedByUser = value;
            }
        }

        public DateTime ClosedDateTime
        {
            get
            {
                return _ClosedDateTime;
            }
            set
            {
                _ClosedDateTime = value;
            }
        }


        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // ClosedByUser is read as an integer, then ClosedDateTime. If the check fails, both
            // keep their defaults, 0 and default(DateTime).
            if (!CanReadMoreFields(new SGUFIVersion(1, 9))) return;

            ClosedByUser = reader.ReadInteger();
            ClosedDateTime = reader.ReadDateTime();
        }
    }

    [SGUFISectionDataClass(Types.SGUFISectionType.Systems, 1, 8)]
    public class SGUFISectionSystems_1_8 : SGUFISectionSystems_1_7
    {
        private int _CylPIDConfig;
        private int _ElecCylPIDConfig;
        private int _KeyPIDConfig;
        private int _ElecKeyPIDConfig;
        private int _CKeyPIDCatalog;
        private int _CKeyPIDProduct;
        private int _CKeyPIDConfig;

        public SGUFISectionSystems_1_8() : base() { }

        public int CylPIDConfig
        {
            get
            {
                return _CylPIDConfig;
            }
            set
            {
                _CylPIDConfig = value;
            }
        }

        public int ElecCylPIDConfig
        {
            get
            {
                return _ElecCylPIDConfig;
            }
            set
            {
                _ElecCylPIDConfig = value;
            }
        }

        public int KeyPIDConfig
        {
            get
            {
                return _KeyPIDConfig;
            }
            set
            {
                _KeyPIDConfig = value;
            }
        }
        public int ElecKeyPIDConfig
        {
            get
            {
                return _ElecKeyPIDConfig;
            }
            set
            {
                _ElecKeyPIDConfig = value;
            }
        }

        public int CKeyPIDCatalog
        {
            get
            {
                return _CKeyPIDCatalog;
            }
            set
            {
                _CKeyPIDCatalog = value;
            }
        }

        public int CKeyPIDProduct
        {
            get
            {
                return _CKeyPIDProduct;
            }
            set
            {
                _CKeyPIDProduct = value;
            }
        }

        public int CKeyPIDConfig
        {
            get
            {
                return _CKeyPIDConfig;
            }
            set
            {
                _CKeyPIDConfig = value;
            }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // Version 1.8 adds seven integers in one block, and the sequence below is their stream
            // order. Inserting, removing or reordering a read shifts every later field, including
            // those of 1.9 to 1.12.
            if (!CanReadMoreFields(new SGUFIVersion(1, 8))) return;

            CylPIDConfig = reader.ReadInteger();
            ElecCylPIDConfig = reader.ReadInteger();
            KeyPIDConfig = reader.ReadInteger();
            ElecKeyPIDConfig = reader.ReadInteger();
            CKeyPIDCatalog = reader.ReadInteger();
            CKeyPIDProduct= reader.ReadInteger();
            CKeyPIDConfig = reader.ReadInteger();
        }
    }

    [SGUFISectionDataClass(Types.SGUFISectionType.Systems, 1, 7)]
    public class SGUFISectionSystems_1_7 : SGUFISectionSystems_1_6
    {
        private string _LastBackupFileName;

        public SGUFISectionSystems_1_7() : base() { }

        public string LastBackupFileName
        {
            get
            {
                return _LastBackupFileName;
            }
            set
            {
                _LastBackupFileName = value;
            }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // When this returns, LastBackupFileName stays null rather than an empty string, so
            // code using the property has to handle null.
            if (!CanReadMoreFields(new SGUFIVersion(1, 7))) return;

            LastBackupFileName = reader.ReadString();
        }
    }

    [SGUFISectionDataClass(Types.SGUFISectionType.Systems, 1, 6)]
    public class SGUFISectionSystems_1_6 : SGUFISectionSystems_1_5
    {
        private string _SystemNotesPrivate;

        public SGUFISectionSystems_1_6() : base() { }

        public string SystemNotesPrivate
        {
            get
            {
                return _SystemNotesPrivate;
            }
            set
            {
                _SystemNotesPrivate = value;
            }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // SystemNotesPrivate is likewise left null when the 1.6 check fails.
            if (!CanReadMoreFields(new SGUFIVersion(1, 6))) return;

            SystemNotesPrivate = reader.ReadString();
        }
    }

    [SGUFISectionDataClass(Types.SGUFISectionType.Systems, 1, 5)]
    public class SGUFISectionSystems_1_5 : SGUFISectionSystems_1_4
    {
        private string _IDCache;
        private bool _ExportCylCodesA2X;

        public SGUFISectionSystems_1_5() : base() { }

        public string IDCache
        {
            get
            {
                return _IDCache;
            }
            set
            {
                _IDCache = value;
            }
        }

        public bool ExportCylCodesA2X
        {
            get
            {
                return _ExportCylCodesA2X;
            }
            set
            {
                _ExportCylCodesA2X = value;
            }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // IDCache and ExportCylCodesA2X share this one check and are read string first, then
            // boolean. Any change to that order misaligns everything read after them.
            if (!CanReadMoreFields(new SGUFIVersion(1, 5))) return;

            IDCache = reader.ReadString();
            ExportCylCodesA2X = reader.ReadBoolean();
        }
    }

    [SGUFISectionDataClass(Types.SGUFISectionType.Systems, 1, 4)]
    public class SGUFISectionSystems_1_4 : SGUFISectionSystems_1_3
    {
        private DateTime _BackupDate;

        public SGUFISectionSystems_1_4() : base() { }

        public DateTime BackupDate
        {
            get
            {
                return _BackupDate;
            }
            set
            {
                _BackupDate = value;
            }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // If this fails, BackupDate keeps default(DateTime), which cannot be told apart from a
            // stored default value by looking at the property alone.
            if (!CanReadMoreFields(new SGUFIVersion(1, 4))) return;

            BackupDate = reader.ReadDateTime();
        }
    }

    [SGUFISectionDataClass(Types.SGUFISectionType.Systems, 1, 3)]
    public class SGUFISectionSystems_1_3 : SGUFISectionSystems_1_2
    {
        private string _ExtraData;

        public SGUFISectionSystems_1_3() : base() { }

        public string ExtraData
        {
            get
            {
                return _ExtraData;
            }
            set
            {
                _ExtraData = value;
            }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // ExtraData is read as a single string and stays null when this check fails.
            if (!CanReadMoreFields(new SGUFIVersion(1, 3))) return;

            ExtraData = reader.ReadString();
        }
    }

    [SGUFISectionDataClass(Types.SGUFISectionType.Systems, 1, 2)]
    public class SGUFISectionSystems_1_2 : SGUFISectionSystems_1_1
    {
        private bool _Updating;

        public SGUFISectionSystems_1_2() : base() { }

        public bool Updating
        {
            get
            {
                return _Updating;
            }
            set
            {
                _Updating = value;
            }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // Updating is read as a single boolean at 1.2 and otherwise stays false.
            if (!CanReadMoreFields(new SGUFIVersion(1, 2))) return;

            Updating = reader.ReadBoolean();
        }
    }

    [SGUFISectionDataClass(Types.SGUFISectionType.Systems, 1, 1)]
    public class SGUFISectionSystems_1_1 : SGUFISectionSystems_1_0
    {
        /// <summary>
        /// The field is a byte, matching the single ReadByte in Read, so it holds 0 to 255.
        /// </summary>
        private byte _SecurityLevel;

        public SGUFISectionSystems_1_1() : base() { }

        public byte SecurityLevel
        {
            get
            {
                return _SecurityLevel;
            }
            set
            {
                _SecurityLevel = value;
            }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // This is the first field read above the base level. Every later version's fields
            // follow it in the stream, so the width of this read fixes where they all start.
            if (!CanReadMoreFields(new SGUFIVersion(1, 1))) return;

            SecurityLevel = reader.ReadByte();
        }
    }


    /// <summary>
    /// Registers this type as the post-read step for the Systems section, separate from the
    /// versioned data classes above.
    /// </summary>
    [SGUFISectionPostReaderClass(Types.SGUFISectionType.Systems)]
    public class SGUFISystemsPostReader : ISGUFISectionPostReader
    {
        /// <summary>
        /// Runs once a Systems section object has been read and stores it on the import context's
        /// data.
        /// </summary>
        public void PostRead(SGUFIImportContext importContext, object systemData, int index)
        {
            var data = importContext.Data;
            // The dynamic cast defers the conversion to run time. The assignment works for
            // whichever versioned class systemData is, as long as it fits the declared type of
            // System. Otherwise it throws a RuntimeBinderException here rather than failing to
            // compile.
            data.System = (dynamic)systemData;
        }
    }
}
