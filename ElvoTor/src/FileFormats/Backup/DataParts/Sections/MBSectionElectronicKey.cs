/*
 * Converts one electronic key between the data model's ElectronicKey and a flat section object
 * whose members are numbers, strings, booleans and two schedule sections. GetData copies a key
 * into the section. Enums become bytes, the firmware version splits into three ints, and dates
 * become strings in one fixed format under the invariant culture, with a missing date written as
 * DateTime.MinValue. SaveData runs the other way: it builds a new ElectronicKey under a
 * caller-given system ID, parses the strings back, lets the schedule sections add their part, and
 * hands the result to ElectronicKeysTransceiver.CreateElectronicKey. ScheduleMode decides which
 * schedule section GetData fills, SaveData restores and the ShouldSerialize methods report.
 */
using ElvoTor.DataModel;
using System;
using System.Globalization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Holds one key as plain values. An instance is either filled by GetData from a model key or
    /// given values through its public properties, after which SaveData turns it into a new model
    /// key. The class keeps no link to the ElectronicKey it was filled from, so later changes to
    /// that key are not seen here.
    /// </summary>
    public class MBSectionElectronicKey : ElvoTor.FileFormats.Backup.DataParts.Base.MBDataPart
    {
        /// <summary>
        /// System ID copied by GetData. SaveData ignores it and uses its own idSystem argument, so
        /// a restored key lands in whatever system the caller names.
        /// </summary>
        private int idSystem;

        private int id;

        private string idExternal;

        private int idKeyLine;

        private int idKeyGroup;

        private string name;

        private string marking;

        private string altMarking;

        private string notes;

        private int idKeyHolder;

        private int idHandOut;

        /// <summary>
        /// Enum values from the model are kept as single bytes here and in the other byte fields
        /// below; SaveData casts each byte back to its enum type.
        /// </summary>
        private byte status;

        private byte deviceType;

        private int cliqGroup;

        private int cliqUid;

        private byte programmedMode;

        private byte asicVersion;

        private byte cliqFCode;

        /// <summary>
        /// The model's FirmwareVersion is stored as three separate ints, Major, Minor and Stamp,
        /// copied part by part in both directions.
        /// </summary>
        private int firmwareVersionMajor;

        private int firmwareVersionMinor;

        private int firmwareVersionStamp;

        private int idHandIn;

        /// <summary>
        /// Numeric schedule mode. GetData fills standardSchedule only when it is 1 and
        /// advancedSchedule only when it is 2, and the ShouldSerialize methods test the same two
        /// values; any other value leaves both schedule sections untouched by GetData.
        /// </summary>
        private byte scheduleMode;

        /// <summary>
        /// Read by SaveData only when the mode cast to KeyScheduleMode equals Standard, and by
        /// GetData only when the byte is 1.
        /// </summary>
        private ElvoTor.FileFormats.Backup.DataParts.Sections.MBSectionStandardKeySchedule standardSchedule;

        private ElvoTor.FileFormats.Backup.DataParts.Sections.MBSectionAdvancedKeySchedule advancedSchedule;

        private byte validityMode;

        /// <summary>
        /// Dates are held as text in the single format passed to ToString and ParseExact throughout
        /// this class. A missing date is written by GetData as DateTime.MinValue in that format
        /// rather than left empty.
        /// </summary>
        private string validityFrom;

        private string validityTo;

        private string dstSummer;

        private string dstWinter;

        private byte jobElementStatus;

        private string lastDstUpdate;

        private string statusChangedNotes;

        /// <summary>
        /// The model value arrives as a plain DateTime with no null case. SaveData parses this
        /// field with no empty check, unlike lastRemoteUpdate and endRevalidation.
        /// </summary>
        private string lastAuditTrailSavingDateTime;

        private string articleNumber;

        /// <summary>
        /// Stored flag only. SaveData may still turn it off on the restored key, depending on the
        /// schedule mode and schedule content.
        /// </summary>
        private bool useSchedule;

        private int loalMaxSize;

        /// <summary>
        /// SaveData turns an empty string here into DateTime.MinValue instead of parsing it. The
        /// same holds for endRevalidation.
        /// </summary>
        private string lastRemoteUpdate;

        private int scheduleMaxSize;

        private bool revalidable;

        private string endRevalidation;

        private bool automaticAT;

        private int lotMaxSize;

        private int lotCurrentSize;

        /// <summary>
        /// Strings start empty, and numbers, bytes and flags start at zero or false, except
        /// UseSchedule, which starts true. SaveData needs ValidityFrom, ValidityTo, DSTSummer,
        /// DSTWinter, LastDSTUpdate and LastAuditTrailSavingDateTime filled first, since ParseExact
        /// throws FormatException on the empty strings set here.
        /// </summary>
        public MBSectionElectronicKey()
        {
            this.IDSystem = 0;
            this.ID = 0;
            this.IDExternal = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(75196);
            this.IDKeyLine = 0;
            this.IDKeyGroup = 0;
            this.Name = "";
            this.Marking = "";
            this.AltMarking = "";
            this.Notes = "";
            this.IDKeyHolder = 0;
            this.IDHandOut = 0;
            this.Status = 0;
            this.DeviceType = 0;
            this.CLIQGroup = 0;
            this.CLIQUID = 0;
            this.ProgrammedMode = 0;
            this.ASICVersion = 0;
            this.CLIQFCode = 0;
            this.FirmwareVersionMajor = 0;
            this.FirmwareVersionMinor = 0;
            this.FirmwareVersionStamp = 0;
            this.IDHandIn = 0;
            this.ScheduleMode = 0;
            // Both schedule sections are allocated up front so GetData and SaveData can call into
            // them without a null check. Assigning null through the setter would make those calls
            // throw NullReferenceException when the mode selects that schedule.
            this.StandardSchedule = new ElvoTor.FileFormats.Backup.DataParts.Sections.MBSectionStandardKeySchedule();
            this.AdvancedSchedule = new ElvoTor.FileFormats.Backup.DataParts.Sections.MBSectionAdvancedKeySchedule();
            this.ValidityMode = 0;
            this.ValidityFrom = "";
            this.ValidityTo = "";
            this.DSTSummer = "";
            this.DSTWinter = "";
            this.JobElementStatus = 0;
            this.LastDSTUpdate = "";
            this.StatusChangedNotes = "";
            this.LastAuditTrailSavingDateTime = "";
            this.ArticleNumber = "";
            // Defaults to true. SaveData still clears it on restore when the mode is None or the
            // chosen schedule reports no information.
            this.UseSchedule = true;
            this.LOALMaxSize = 0;
            this.LastRemoteUpdate = "";
            this.ScheduleMaxSize = 0;
            this.Revalidable = false;
            this.EndRevalidation = "";
            this.AutomaticAT = false;
            this.LOTMaxSize = 0;
            this.LOTCurrentSize = 0;
        }

        public int IDSystem
        {
            get
            {
                return this.idSystem;
            }
            set
            {
                this.idSystem = value;
            }
        }

        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public string IDExternal
        {
            get
            {
                return this.idExternal;
            }
            set
            {
                this.idExternal = value;
            }
        }

        public int IDKeyLine
        {
            get
            {
                return this.idKeyLine;
            }
            set
            {
                this.idKeyLine = value;
            }
        }

        public int IDKeyGroup
        {
            get
            {
                return this.idKeyGroup;
            }
            set
            {
                this.idKeyGroup = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string Marking
        {
            get
            {
                return this.marking;
            }
            set
            {
                this.marking = value;
            }
        }

        public string AltMarking
        {
            get
            {
                return this.altMarking;
            }
            set
            {
                this.altMarking = value;
            }
        }

        public string Notes
        {
            get
            {
                return this.notes;
            }
            set
            {
                this.notes = value;
            }
        }

        public int IDKeyHolder
        {
            get
            {
                return this.idKeyHolder;
            }
            set
            {
                this.idKeyHolder = value;
            }
        }

        public int IDHandOut
        {
            get
            {
                return this.idHandOut;
            }
            set
            {
                this.idHandOut = value;
            }
        }

        public byte Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }

        public byte DeviceType
        {
            get
            {
                return this.deviceType;
            }
            set
            {
                this.deviceType = value;
            }
        }

        public int CLIQGroup
        {
            get
            {
                return this.cliqGroup;
            }
            set
            {
                this.cliqGroup = value;
            }
        }

        public int CLIQUID
        {
            get
            {
                return this.cliqUid;
            }
            set
            {
                this.cliqUid = value;
            }
        }

        public byte ProgrammedMode
        {
            get
            {
                return this.programmedMode;
            }
            set
            {
                this.programmedMode = value;
            }
        }

        public byte ASICVersion
        {
            get
            {
                return this.asicVersion;
            }
            set
            {
                this.asicVersion = value;
            }
        }

        public byte CLIQFCode
        {
            get
            {
                return this.cliqFCode;
            }
            set
            {
                this.cliqFCode = value;
            }
        }

        public int FirmwareVersionMajor
        {
            get
            {
                return this.firmwareVersionMajor;
            }
            set
            {
                this.firmwareVersionMajor = value;
            }
        }

        public int FirmwareVersionMinor
        {
            get
            {
                return this.firmwareVersionMinor;
            }
            set
            {
                this.firmwareVersionMinor = value;
            }
        }

        public int FirmwareVersionStamp
        {
            get
            {
                return this.firmwareVersionStamp;
            }
            set
            {
                this.firmwareVersionStamp = value;
            }
        }

        public int IDHandIn
        {
            get
            {
                return this.idHandIn;
            }
            set
            {
                this.idHandIn = value;
            }
        }

        public byte ScheduleMode
        {
            get
            {
                return this.scheduleMode;
            }
            set
            {
                this.scheduleMode = value;
            }
        }

        public ElvoTor.FileFormats.Backup.DataParts.Sections.MBSectionStandardKeySchedule StandardSchedule
        {
            get
            {
                return this.standardSchedule;
            }
            set
            {
                this.standardSchedule = value;
            }
        }

        public ElvoTor.FileFormats.Backup.DataParts.Sections.MBSectionAdvancedKeySchedule AdvancedSchedule
        {
            get
            {
                return this.advancedSchedule;
            }
            set
            {
                this.advancedSchedule = value;
            }
        }

        public byte ValidityMode
        {
            get
            {
                return this.validityMode;
            }
            set
            {
                this.validityMode = value;
            }
        }

        public string ValidityFrom
        {
            get
            {
                return this.validityFrom;
            }
            set
            {
                this.validityFrom = value;
            }
        }

        public string ValidityTo
        {
            get
            {
                return this.validityTo;
            }
            set
            {
                this.validityTo = value;
            }
        }

        public string DSTSummer
        {
            get
            {
                return this.dstSummer;
            }
            set
            {
                this.dstSummer = value;
            }
        }

        public string DSTWinter
        {
            get
            {
                return this.dstWinter;
            }
            set
            {
                this.dstWinter = value;
            }
        }

        public byte JobElementStatus
        {
            get
            {
                return this.jobElementStatus;
            }
            set
            {
                this.jobElementStatus = value;
            }
        }

        public string LastDSTUpdate
        {
            get
            {
                return this.lastDstUpdate;
            }
            set
            {
                this.lastDstUpdate = value;
            }
        }

        public string StatusChangedNotes
        {
            get
            {
                return this.statusChangedNotes;
            }
            set
            {
                this.statusChangedNotes = value;
            }
        }

        public string LastAuditTrailSavingDateTime
        {
            get
            {
                return this.lastAuditTrailSavingDateTime;
            }
            set
            {
                this.lastAuditTrailSavingDateTime = value;
            }
        }

        public string ArticleNumber
        {
            get
            {
                return this.articleNumber;
            }
            set
            {
                this.articleNumber = value;
            }
        }

        public bool UseSchedule
        {
            get
            {
                return this.useSchedule;
            }
            set
            {
                this.useSchedule = value;
            }
        }

        public int LOALMaxSize
        {
            get
            {
                return this.loalMaxSize;
            }
            set
            {
                this.loalMaxSize = value;
            }
        }

        public string LastRemoteUpdate
        {
            get
            {
                return this.lastRemoteUpdate;
            }
            set
            {
                this.lastRemoteUpdate = value;
            }
        }

        public int ScheduleMaxSize
        {
            get
            {
                return this.scheduleMaxSize;
            }
            set
            {
                this.scheduleMaxSize = value;
            }
        }

        public bool Revalidable
        {
            get
            {
                return this.revalidable;
            }
            set
            {
                this.revalidable = value;
            }
        }

        public string EndRevalidation
        {
            get
            {
                return this.endRevalidation;
            }
            set
            {
                this.endRevalidation = value;
            }
        }

        public bool AutomaticAT
        {
            get
            {
                return this.automaticAT;
            }
            set
            {
                this.automaticAT = value;
            }
        }

        public int LOTMaxSize
        {
            get
            {
                return this.lotMaxSize;
            }
            set
            {
                this.lotMaxSize = value;
            }
        }

        public int LOTCurrentSize
        {
            get
            {
                return this.lotCurrentSize;
            }
            set
            {
                this.lotCurrentSize = value;
            }
        }

        /// <summary>
        /// Copies every member from electronicKey into this section; context is only passed on to
        /// the schedule section that ScheduleMode selects. electronicKey and its FirmwareVersion
        /// are dereferenced without checks, so neither may be null.
        /// </summary>
        public void GetData(MBContext context, ElectronicKey electronicKey)
        {
            this.IDSystem = electronicKey.IDSystem;
            this.ID = electronicKey.ID;
            this.IDExternal = electronicKey.IDExternal;
            this.IDKeyLine = electronicKey.IDKeyLine;
            this.IDKeyGroup = electronicKey.IDKeyGroup;
            this.Name = electronicKey.Name;
            this.Marking = electronicKey.Marking;
            this.AltMarking = electronicKey.AltMarking;
            this.Notes = electronicKey.Notes;
            this.IDKeyHolder = electronicKey.IDKeyHolder;
            this.IDHandOut = electronicKey.IDHandOut;
            // Each enum goes through int before byte, so the byte holds the enum's numeric value.
            // SaveData casts that byte straight back to the enum.
            this.Status = (byte)(int)electronicKey.Status;
            this.DeviceType = (byte)(int)electronicKey.DeviceType;
            this.CLIQGroup = electronicKey.CLIQGroup;
            this.CLIQUID = electronicKey.CLIQUID;
            this.ProgrammedMode = (byte)(int)electronicKey.ProgrammedMode;
            this.ASICVersion = electronicKey.ASICVersion;
            this.CLIQFCode = (byte)(int)electronicKey.CLIQFCode;
            // FirmwareVersion is split into its three parts here and rebuilt part by part in
            // SaveData.
            this.FirmwareVersionMajor = electronicKey.FirmwareVersion.Major;
            this.FirmwareVersionMinor = electronicKey.FirmwareVersion.Minor;
            this.FirmwareVersionStamp = electronicKey.FirmwareVersion.Stamp;
            this.IDHandIn = electronicKey.IDHandIn;
            // ScheduleMode is set before the two checks below because they test the byte just
            // stored, not the model's enum.
            this.ScheduleMode = (byte)(int)electronicKey.ScheduleMode;
            this.UseSchedule = electronicKey.UseSchedule;
            // Mode 1 takes the standard schedule. The cast is direct and throws
            // InvalidCastException if ScheduleData is some other type.
            if (ScheduleMode == 1)
            {
                StandardSchedule.GetData(context, (ElvoTor.DataModel.SubModel.Schedules.KeyStandardSchedule)electronicKey.ScheduleData);
            }
            // Mode 2 takes the advanced schedule the same way. For any other mode neither section
            // is touched, so both keep whatever they held before this call.
            if (ScheduleMode == 2)
            {
                AdvancedSchedule.GetData(context, (ElvoTor.DataModel.SubModel.Schedules.KeyAdvancedSchedule)electronicKey.ScheduleData);
            }
            this.ValidityMode = (byte)(int)electronicKey.ValidityMode;
            // Each nullable date follows one pattern: a value is formatted with the shared format
            // under the invariant culture, and null is replaced by DateTime.MinValue in the same
            // format. A key with no ValidityFrom and a key whose ValidityFrom is exactly
            // DateTime.MinValue therefore give the same string.
            DateTime? optionalDate = electronicKey.ValidityFrom;
            DateTime date;
            if (optionalDate.HasValue)
            {
                optionalDate = electronicKey.ValidityFrom;
                date = optionalDate.Value;
                // InvariantCulture keeps the text independent of the machine's culture, which lets
                // SaveData parse it back with the same format and culture.
                this.ValidityFrom = date.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            }
            else
            {
                date = DateTime.MinValue;
                this.ValidityFrom = date.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            }
            // ValidityTo, DSTSummer, DSTWinter and LastDSTUpdate below repeat the same rule of
            // turning null into DateTime.MinValue.
            optionalDate = electronicKey.ValidityTo;
            if (optionalDate.HasValue)
            {
                optionalDate = electronicKey.ValidityTo;
                date = optionalDate.Value;
                this.ValidityTo = date.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            }
            else
            {
                date = DateTime.MinValue;
                this.ValidityTo = date.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            }
            optionalDate = electronicKey.DSTSummer;
            if (optionalDate.HasValue)
            {
                optionalDate = electronicKey.DSTSummer;
                date = optionalDate.Value;
                this.DSTSummer = date.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            }
            else
            {
                date = DateTime.MinValue;
                this.DSTSummer = date.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            }
            optionalDate = electronicKey.DSTWinter;
            if (optionalDate.HasValue)
            {
                optionalDate = electronicKey.DSTWinter;
                date = optionalDate.Value;
                this.DSTWinter = date.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            }
            else
            {
                date = DateTime.MinValue;
                this.DSTWinter = date.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            }
            this.JobElementStatus = (byte)(int)electronicKey.JobElementStatus;
            optionalDate = electronicKey.LastDSTUpdate;
            if (optionalDate.HasValue)
            {
                optionalDate = electronicKey.LastDSTUpdate;
                date = optionalDate.Value;
                this.LastDSTUpdate = date.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            }
            else
            {
                date = DateTime.MinValue;
                this.LastDSTUpdate = date.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            }
            this.StatusChangedNotes = electronicKey.StatusChangedNotes;
            // LastAuditTrailSavingDateTime, LastRemoteUpdate and EndRevalidation are read straight
            // into a DateTime with no null branch, so they are always formatted.
            date = electronicKey.LastAuditTrailSavingDateTime;
            this.LastAuditTrailSavingDateTime = date.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            this.ArticleNumber = electronicKey.ArticleNumber;
            this.UseSchedule = electronicKey.UseSchedule;
            this.LOALMaxSize = electronicKey.LOALMaxSize;
            date = electronicKey.LastRemoteUpdate;
            this.LastRemoteUpdate = date.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            this.ScheduleMaxSize = electronicKey.ScheduleMaxSize;
            this.Revalidable = electronicKey.Revalidable;
            date = electronicKey.EndRevalidation;
            this.EndRevalidation = date.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            this.AutomaticAT = electronicKey.AutomaticAT;
            this.LOTMaxSize = electronicKey.LOTMaxSize;
            this.LOTCurrentSize = electronicKey.LOTCurrentSize;
        }

        /// <summary>
        /// Builds a fresh ElectronicKey from this section and, as the last step, passes it to
        /// ElectronicKeysTransceiver.CreateElectronicKey. idSystem replaces the stored IDSystem, so
        /// a key read from one system can be created in another; every other ID is copied as
        /// stored.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            var electronicKey = new ElectronicKey();
            electronicKey.IDSystem = idSystem;
            electronicKey.ID = this.ID;
            electronicKey.IDExternal = this.IDExternal;
            electronicKey.IDKeyLine = this.IDKeyLine;
            electronicKey.IDKeyGroup = this.IDKeyGroup;
            electronicKey.Name = this.Name;
            electronicKey.Marking = this.Marking;
            electronicKey.AltMarking = this.AltMarking;
            electronicKey.Notes = this.Notes;
            electronicKey.IDKeyHolder = this.IDKeyHolder;
            electronicKey.IDHandOut = this.IDHandOut;
            // Bytes are cast back to their enum types with no range check, so a byte with no
            // matching enum member is still assigned as that number.
            electronicKey.Status = (ElvoTor.Types.Keys.KeyStatus)this.Status;
            electronicKey.DeviceType = (ElvoTor.Types.Keys.KeyDeviceType)this.DeviceType;
            electronicKey.CLIQGroup = this.CLIQGroup;
            electronicKey.CLIQUID = this.CLIQUID;
            electronicKey.ProgrammedMode = (ElvoTor.CLIQApi.Types.CLIQAPIProgrammingMode)this.ProgrammedMode;
            electronicKey.ASICVersion = this.ASICVersion;
            electronicKey.CLIQFCode = (ElvoTor.CLIQApi.Types.CLIQAPIFCode)this.CLIQFCode;
            // The firmware parts are written into the new key's FirmwareVersion object rather than
            // into a new one, so that object must exist once the ElectronicKey constructor has
            // run.
            electronicKey.FirmwareVersion.Major = this.FirmwareVersionMajor;
            electronicKey.FirmwareVersion.Minor = this.FirmwareVersionMinor;
            electronicKey.FirmwareVersion.Stamp = this.FirmwareVersionStamp;
            electronicKey.IDHandIn = this.IDHandIn;
            // From here the mode is tested as KeyScheduleMode on the new key rather than as the
            // stored byte. GetData and the ShouldSerialize methods test the numbers 1 and 2
            // instead.
            electronicKey.ScheduleMode = (ElvoTor.Types.Schedules.KeyScheduleMode)this.ScheduleMode;
            // The schedule sections get the key before UseSchedule is settled, because the checks
            // below read electronicKey.ScheduleData after these calls.
            if (electronicKey.ScheduleMode == ElvoTor.Types.Schedules.KeyScheduleMode.Standard)
            {
                StandardSchedule.SaveData(context, electronicKey);
            }
            if (electronicKey.ScheduleMode == ElvoTor.Types.Schedules.KeyScheduleMode.Advanced)
            {
                AdvancedSchedule.SaveData(context, electronicKey);
            }
            // The stored flag is copied first and then overridden. A standard or advanced schedule
            // whose HasInformation returns false, or mode None, forces it to false. Example:
            // stored true, mode Standard and HasInformation false gives false; the same key with
            // HasInformation true keeps true.
            electronicKey.UseSchedule = this.UseSchedule;
            if (electronicKey.ScheduleMode == ElvoTor.Types.Schedules.KeyScheduleMode.Standard)
            {
                // Direct cast, so in Standard mode ScheduleData must be a KeyStandardSchedule or
                // this throws InvalidCastException. A null ScheduleData would throw
                // NullReferenceException on the HasInformation call.
                if (!((ElvoTor.DataModel.SubModel.Schedules.KeyStandardSchedule)electronicKey.ScheduleData).HasInformation())
                {
                    electronicKey.UseSchedule = false;
                }
            }
            if (electronicKey.ScheduleMode == ElvoTor.Types.Schedules.KeyScheduleMode.Advanced)
            {
                if (!((ElvoTor.DataModel.SubModel.Schedules.KeyAdvancedSchedule)electronicKey.ScheduleData).HasInformation())
                {
                    electronicKey.UseSchedule = false;
                }
            }
            // With mode None, UseSchedule is always off, whatever was stored.
            if (electronicKey.ScheduleMode == ElvoTor.Types.Schedules.KeyScheduleMode.None)
            {
                electronicKey.UseSchedule = false;
            }
            electronicKey.ValidityMode = (ElvoTor.Types.Keys.KeyValidityMode)this.ValidityMode;
            // These dates are parsed with no empty check and wrapped in a non-null DateTime?. A
            // date that was null when GetData ran therefore comes back as DateTime.MinValue, not
            // null. Each string must match the shared format exactly, or ParseExact throws
            // FormatException.
            electronicKey.ValidityFrom = new DateTime?(DateTime.ParseExact(this.ValidityFrom, A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture));
            electronicKey.ValidityTo = new DateTime?(DateTime.ParseExact(this.ValidityTo, A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture));
            electronicKey.DSTSummer = new DateTime?(DateTime.ParseExact(this.DSTSummer, A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture));
            electronicKey.DSTWinter = new DateTime?(DateTime.ParseExact(this.DSTWinter, A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture));
            electronicKey.JobElementStatus = (ElvoTor.Types.Jobs.JobElementStatus)this.JobElementStatus;
            electronicKey.LastDSTUpdate = new DateTime?(DateTime.ParseExact(this.LastDSTUpdate, A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture));
            electronicKey.StatusChangedNotes = this.StatusChangedNotes;
            // Parsed with no empty check, like the validity and DST dates above.
            electronicKey.LastAuditTrailSavingDateTime = DateTime.ParseExact(this.LastAuditTrailSavingDateTime, A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            electronicKey.ArticleNumber = this.ArticleNumber;
            electronicKey.LOALMaxSize = this.LOALMaxSize;
            // Only LastRemoteUpdate and EndRevalidation accept an empty string, which maps to
            // DateTime.MinValue. Values set to empty through the property still restore without a
            // parse error.
            if (this.LastRemoteUpdate != "")
            {
                electronicKey.LastRemoteUpdate = DateTime.ParseExact(this.LastRemoteUpdate, A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            }
            else
            {
                electronicKey.LastRemoteUpdate = DateTime.MinValue;
            }
            electronicKey.ScheduleMaxSize = this.ScheduleMaxSize;
            electronicKey.Revalidable = this.Revalidable;
            if (this.EndRevalidation != "")
            {
                electronicKey.EndRevalidation = DateTime.ParseExact(this.EndRevalidation, A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), CultureInfo.InvariantCulture);
            }
            else
            {
                electronicKey.EndRevalidation = DateTime.MinValue;
            }
            electronicKey.AutomaticAT = this.AutomaticAT;
            electronicKey.LOTMaxSize = this.LOTMaxSize;
            electronicKey.LOTCurrentSize = this.LOTCurrentSize;
            // Called last, after every member of the key has been set, including UseSchedule and
            // whatever the schedule sections wrote.
            ElectronicKeysTransceiver.CreateElectronicKey(electronicKey);
        }

        /// <summary>
        /// True only when ScheduleMode is 1, the same value for which GetData fills
        /// StandardSchedule. This keeps the test in step with the section that holds copied data.
        /// </summary>
        public bool ShouldSerializeStandardSchedule()
        {
            return this.ScheduleMode == 1;
        }

        /// <summary>
        /// True only when ScheduleMode is 2, matching the value for which GetData fills
        /// AdvancedSchedule. Both methods return false for any other mode.
        /// </summary>
        public bool ShouldSerializeAdvancedSchedule()
        {
            return this.ScheduleMode == 2;
        }
    }
}
