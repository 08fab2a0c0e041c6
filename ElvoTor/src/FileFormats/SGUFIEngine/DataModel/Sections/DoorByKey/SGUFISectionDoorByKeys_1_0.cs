/*
 * Holds one DoorByKey section record in its 1.0 layout and fills it from a stream. Read first lets
 * the base class read its own part of the record. Then, only if CanReadMoreFields accepts version
 * 1.0, it reads nine values in a fixed order: integers, shorts and one boolean. The properties are
 * plain stored values with no checks, so whatever the reader returns is kept as it is.
 */
using System.Runtime.CompilerServices;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.DoorByKey
{
    /// <summary>
    /// The attribute pairs this class with the DoorByKey section type and the numbers 1 and 0,
    /// which match the version Read passes to CanReadMoreFields.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.DoorByKey, 1, 0)]
    public class SGUFISectionDoorByKeys_1_0 : SGUFISectionData
    {
        public SGUFISectionDoorByKeys_1_0()
        {
        }

        /// <summary>
        /// Like every field in this class, this is set only by Read or by its setter, and it stays
        /// at the type default (0 or false) when Read returns early.
        /// </summary>
        int m_idSystem;
        public int IDSystem
        {
            get
            {
                return m_idSystem;
            }
            set
            {
                m_idSystem = value;
            }
        }

        int m_numX;
        public int NumX
        {
            get
            {
                return m_numX;
            }
            set
            {
                m_numX = value;
            }
        }

        short m_elementType;
        public short ElementType
        {
            get
            {
                return m_elementType;
            }
            set
            {
                m_elementType = value;
            }
        }

        int m_pidElement;
        public int PIDElement
        {
            get
            {
                return m_pidElement;
            }
            set
            {
                m_pidElement = value;
            }
        }

        int m_pidDoor;
        public int PIDDoor
        {
            get
            {
                return m_pidDoor;
            }
            set
            {
                m_pidDoor = value;
            }
        }

        bool m_isLastVersion;
        public bool IsLastVersion
        {
            get
            {
                return m_isLastVersion;
            }
            set
            {
                m_isLastVersion = value;
            }
        }

        /// <summary>
        /// FromVersion and ToVersion are stored independently, and nothing here checks that
        /// FromVersion is not greater than ToVersion.
        /// </summary>
        int m_fromVersion;
        public int FromVersion
        {
            get
            {
                return m_fromVersion;
            }
            set
            {
                m_fromVersion = value;
            }
        }

        int m_toVersion;
        public int ToVersion
        {
            get
            {
                return m_toVersion;
            }
            set
            {
                m_toVersion = value;
            }
        }

        short m_doorType;
        public short DoorType
        {
            get
            {
                return m_doorType;
            }
            set
            {
                m_doorType = value;
            }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base part of the record comes first in the stream, so this call must run before
            // any field of this class is read.
            base.Read(reader, version);

            // When the check fails, the method returns without reading anything more, and all nine
            // properties keep their defaults.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            // The order of these reads is the record layout. Short, integer and boolean reads are
            // mixed, so moving or dropping one read would misalign every value after it.
            IDSystem = reader.ReadInteger();
            NumX = reader.ReadInteger();
            ElementType = reader.ReadShort();
            PIDElement = reader.ReadInteger();
            PIDDoor = reader.ReadInteger();
            IsLastVersion = reader.ReadBoolean();
            FromVersion = reader.ReadInteger();
            ToVersion = reader.ReadInteger();
            DoorType = reader.ReadShort();
        }
    }
}
