/*
 * Reads the Cylinders section as a chain of versioned classes, where each class derives from the
 * previous version and adds the fields that version introduced. Each Read override calls base.Read
 * first, so fields are consumed oldest-first and the stream layout is every level's fields laid
 * end to end in version order. After base returns, each level asks CanReadMoreFields about its own
 * version and returns early if that is false, leaving its fields at their defaults. Each stored
 * value lives in a private variable behind a plain get/set property.
 */
#region Using directives
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;
#endregion Using directives
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders
{
    /// <summary>
    /// Tagged as the Cylinders layout for version 1.10; it declares no properties of its own, so
    /// its Read stores nothing beyond what the base classes read.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 10)]
    public class SGUFISectionCylinders_1_10 : SGUFISectionCylinders_1_9
    {
        #region Constructors

        public SGUFISectionCylinders_1_10() : base()
        {
        }

        #endregion Constructors

        #region Methods

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            #region Added in Version: 1.10

            bool canReadMoreFields = CanReadMoreFields(new SGUFIVersion(1, 10));
            #endregion Added in Version: 1.10
        }

        #endregion Methods
    }
}
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders
{
    #region Using directives
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.Utils.IO;
    #endregion Using directives

    /// <summary>
    /// A full read of this class runs the levels bottom-up, so the stream is consumed as the 1.16
    /// fields, then 1.17, 1.18, 1.19 and finally 1.20, each level starting only after the ones
    /// below it return.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 20)]
    public class SGUFISectionCylinders_1_20 : SGUFISectionCylinders_1_19
    {
        #region Variables

        /// <summary>
        /// The one integer added in 1.20; it stays 0 when the 1.20 check fails.
        /// </summary>
        private int _iKNTransId;
        #endregion Variables

        #region Constructors

        public SGUFISectionCylinders_1_20() : base()
        {
        }

        #endregion Constructors

        #region Properties

        public int IKNTransID { get => _iKNTransId; set => _iKNTransId = value; }

        #endregion Properties

        #region Methods

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Must run first so the stream sits just after ReturnAuth, the 1.19 field, before the
            // 1.20 integer is read.
            base.Read(reader, version);
            #region Added in Version: 1.20

            // An early return in a lower level ends only that level's Read, so this level tests
            // its own version independently; for example, if the 1.19 check fails, ReturnAuth
            // stays null and this check still decides whether IKNTransID is read.
            if (!CanReadMoreFields(new SGUFIVersion(1, 20)))
            {
                return;
            }

            IKNTransID = reader.ReadInteger();
            #endregion Added in Version: 1.20
        }

        #endregion Methods
    }
}
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders
{
    #region Using directives
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.Utils.IO;
    #endregion Using directives

    [SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 19)]
    public class SGUFISectionCylinders_1_19 : SGUFISectionCylinders_1_18
    {
        #region Variables

        /// <summary>
        /// Stays null when the 1.19 check fails, since nothing assigns it otherwise.
        /// </summary>
        private string _returnAuth;
        #endregion Variables

        #region Constructors

        public SGUFISectionCylinders_1_19() : base()
        {
        }

        #endregion Constructors

        #region Properties

        public string ReturnAuth { get => _returnAuth; set => _returnAuth = value; }

        #endregion Properties

        #region Methods

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            #region Added in Version: 1.19

            if (!CanReadMoreFields(new SGUFIVersion(1, 19)))
            {
                return;
            }

            // Read only after base.Read has consumed the six 1.18 fields and everything before
            // them.
            ReturnAuth = reader.ReadString();
            #endregion Added in Version: 1.19
        }

        #endregion Methods
    }
}
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders
{
    #region Using directives
    using System;
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.Utils.IO;
    #endregion Using directives

    [SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 18)]
    public class SGUFISectionCylinders_1_18 : SGUFISectionCylinders_1_17
    {
        #region Variables

        /// <summary>
        /// The A and B pairs are read grouped by kind: both booleans, then both integers, then both
        /// DateTimes, not all of A followed by all of B.
        /// </summary>
        private bool _handleSyslogA;
        private bool _handleSyslogB;
        private int _syslogExpirationTimeOffsetA;
        private int _syslogExpirationTimeOffsetB;
        /// <summary>
        /// Left at default(DateTime), which is DateTime.MinValue, when the 1.18 check fails.
        /// </summary>
        private DateTime _syslogRealExpirationDateTimeA;
        private DateTime _syslogRealExpirationDateTimeB;
        #endregion Variables

        #region Constructors

        public SGUFISectionCylinders_1_18() : base()
        {
        }

        #endregion Constructors

        #region Properties

        public bool HandleSysLogA { get => _handleSyslogA; set => _handleSyslogA = value; }
        public bool HandleSysLogB { get => _handleSyslogB; set => _handleSyslogB = value; }
        public int SysLogExpirationTimeOffsetA { get => _syslogExpirationTimeOffsetA; set => _syslogExpirationTimeOffsetA = value; }
        public int SysLogExpirationTimeOffsetB { get => _syslogExpirationTimeOffsetB; set => _syslogExpirationTimeOffsetB = value; }
        public DateTime SysLogRealExpirationDateTimeA { get => _syslogRealExpirationDateTimeA; set => _syslogRealExpirationDateTimeA = value; }
        public DateTime SysLogRealExpirationDateTimeB { get => _syslogRealExpirationDateTimeB; set => _syslogRealExpirationDateTimeB = value; }
        #endregion Properties

        #region Methods

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            #region Added in Version: 1.18

            if (!CanReadMoreFields(new SGUFIVersion(1, 18)))
            {
                return;
            }

            // These six reads must keep this exact order; for example, swapping the two
            // ReadInteger calls would silently store each offset in the other's property, because
            // both have the same type.
            HandleSysLogA = reader.ReadBoolean();
            HandleSysLogB = reader.ReadBoolean();
            SysLogExpirationTimeOffsetA = reader.ReadInteger();
            SysLogExpirationTimeOffsetB = reader.ReadInteger();
            SysLogRealExpirationDateTimeA = reader.ReadDateTime();
            SysLogRealExpirationDateTimeB = reader.ReadDateTime();
            #endregion Added in Version: 1.18
        }

        #endregion Methods
    }
}
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders
{
    #region Using directives
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.Utils.IO;
    #endregion Using directives

    [SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 17)]
    public class SGUFISectionCylinders_1_17 : SGUFISectionCylinders_1_16
    {
        #region Variables

        /// <summary>
        /// The one integer added in 1.17; it stays 0 when the 1.17 check fails.
        /// </summary>
        private int _pidLatestUpgradeFW;
        #endregion Variables

        #region Constructors

        public SGUFISectionCylinders_1_17() : base()
        {
        }

        #endregion Constructors

        #region Properties

        public int PIDLatestUpgradeFW { get => _pidLatestUpgradeFW; set => _pidLatestUpgradeFW = value; }

        #endregion Properties

        #region Methods

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            #region Added in CheckVersion: 1.17

            if (!CanReadMoreFields(new SGUFIVersion(1, 17)))
            {
                return;
            }

            PIDLatestUpgradeFW = reader.ReadInteger();

            #endregion Added in CheckVersion: 1.17
        }

        #endregion Methods
    }
}
namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders
{
    #region Using directives
    using ElvoTor.FileFormats.SGUFIEngine.Utils;
    using ElvoTor.FileFormats.SGUFIEngine.Types;
    using ElvoTor.Utils.IO;
    #endregion Using directives

    [SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 16)]
    public class SGUFISectionCylinders_1_16 : SGUFISectionCylinders_1_15
    {
        #region Variables

        /// <summary>
        /// Byte arrays filled by ReadStringAsBytes from string-encoded fields; they stay null when
        /// the 1.16 check fails.
        /// </summary>
        private byte[] _cOptionsHWA;
        private byte[] _cOptionsHWB;
        #endregion Variables

        #region Constructors

        public SGUFISectionCylinders_1_16() : base()
        {
        }

        #endregion Constructors

        #region Properties

        public byte[] COptionsHWA { get => _cOptionsHWA; set => _cOptionsHWA = value; }
        public byte[] COptionsHWB { get => _cOptionsHWB; set => _cOptionsHWB = value; }

        #endregion Properties

        #region Methods

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Reads every field the base classes define, so the two 1.16 fields start at the
            // correct stream position.
            base.Read(reader, version);

            #region Added in CheckVersion: 1.16

            if (!CanReadMoreFields(new SGUFIVersion(1, 16)))
            {
                return;
            }

            COptionsHWA = reader.ReadStringAsBytes();
            COptionsHWB = reader.ReadStringAsBytes();

			#endregion Added in CheckVersion: 1.16
		}

		#endregion Methods
	}
}
