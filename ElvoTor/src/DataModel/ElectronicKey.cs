/*
 * Holds the editable state of one key within a system: identity and marking text, a holder and
 * hand-out/hand-in references, device programming data, a validity window, a schedule and
 * revalidation settings. Most setters ignore an unchanged value and otherwise call Changed with
 * the property name. The validity-related setters also re-announce ValidityFrom, ValidityTo and
 * ValidityMode, whose checks in Validate depend on one another. Related person, hand-out and
 * hand-in records are loaded on demand through lazy finders keyed by IDSystem and the stored ID.
 * Changing ScheduleMode replaces ScheduleData with a fresh object of the matching type, so clone,
 * assign and compare handle the mode before they touch the schedule.
 */
using System;

using ElvoTor.CLIQApi.Types;

using ElvoTor.Context;

using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel.Schedules;

using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;

using ElvoTor.DataModel.Interfaces;

using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using ElvoTor.Types.Validations;

using ElvoTor.Utils.LazyFinders;

using ElvoTor.Utils.Settings;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// IDSystem and the int ID come from the SystemIndexedEntity base; every lazy lookup below
    /// passes IDSystem together with the stored foreign ID.
    /// </summary>
    public class ElectronicKey : SystemIndexedEntity<int>, IOverdueNotificationKey
    {
        #region Properties

        private string _IDExternal = "";
        public string IDExternal
        {
            get { return _IDExternal; }

            // This setter, like those of IDKeyLine and IDKeyGroup, stores the value without
            // calling Changed, so listeners are not told when it is edited.
            set
            {
                // Returning on an equal value means repeated assignments, such as those made by
                // AssignEntity, raise no notification for fields that did not change.
                if (_IDExternal == value)
                {
                    return;
                }

                _IDExternal = value;
            }
        }

        private int _IDKeyLine;
        public int IDKeyLine
        {
            get { return _IDKeyLine; }
            set {
                if (_IDKeyLine == value)
                {
                    return;
                }

                _IDKeyLine = value;
            }
        }

        private int _IDKeyGroup;
        public int IDKeyGroup
        {
            get { return _IDKeyGroup; }
            set {
                if (_IDKeyGroup == value)
                {
                    return;
                }

                _IDKeyGroup = value;
            }
        }

        private string _Name = "";
        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name == value)
                {
                    return;
                }

                _Name = value;
                // The string passed to Changed is also the key that Validate switches on, so it
                // must match the property name exactly.
                Changed("Name");
            }
        }

        private string _Marking = "";
        public string Marking
        {
            get { return _Marking; }
            set
            {
                if (_Marking == value)
                {
                    return;
                }

                _Marking = value;
                Changed("Marking");
            }
        }

        private string _AltMarking = "";
        public string AltMarking
        {
            get { return _AltMarking; }
            set
            {
                if (_AltMarking == value)
                {
                    return;
                }

                _AltMarking = value;
                Changed("AltMarking");
            }
        }

        private int _IDKeyHolder;
        public int IDKeyHolder
        {
            get { return _IDKeyHolder; }
            set
            {
                if (_IDKeyHolder == value)
                {
                    return;
                }

                // Storing a new ID drops the person fetched for the old one.
                _IDKeyHolder = value;
                _KeyHolder = null;
                Changed("IDKeyHolder");
            }
        }

        /// <summary>
        /// Holds the last person fetched by KeyHolder and is cleared when IDKeyHolder changes.
        /// </summary>
        private Person _KeyHolder;
        public Person KeyHolder
        {
            get
            {
                // Fetches the person again on every read while the ID is positive, overwriting
                // _KeyHolder each time. Zero or negative IDs give null without a lookup.
                if (_IDKeyHolder > 0)
                {
                    _KeyHolder = new PersonLazyFinder().Get(this.IDSystem, this.IDKeyHolder);
                    return _KeyHolder;
                }

                return null;
            }
        }

        private string _Notes = "";
        public string Notes
        {
            get { return _Notes; }
            set
            {
                if (_Notes == value)
                {
                    return;
                }

                _Notes = value;
                Changed("Notes");
            }
        }

        /// <summary>
        /// Validate has no case for Status. StatusChangedNotes is a separate field with its own
        /// setter.
        /// </summary>
        private KeyStatus _Status;
        public KeyStatus Status
        {
            get { return _Status; }
            set
            {
                if (_Status == value)
                {
                    return;
                }

                _Status = value;
                Changed("Status");
            }
        }

        private int _IDHandOut = 0;
        public int IDHandOut
        {
            get { return _IDHandOut; }
            set
            {
                if (_IDHandOut == value)
                {
                    return;
                }

                // Clearing the cached record makes the next read of HandOut fetch the hand-out for
                // the new ID instead of returning the one for the old ID.
                _IDHandOut = value;
                _HandOut = null;
                Changed("IDHandOut");
            }
        }

        private int _IDHandIn = 0;
        public int IDHandIn
        {
            get { return _IDHandIn; }
            set
            {
                if (_IDHandIn == value)
                {
                    return;
                }

                // Same rule as IDHandOut: the cached HandIn is cleared so that it is fetched again
                // for the new ID.
                _IDHandIn = value;
                _HandIn = null;
                Changed("IDHandIn");
            }
        }

        private KeyDeviceType _DeviceType;
        public KeyDeviceType DeviceType
        {
            get { return _DeviceType; }
            set
            {
                if (_DeviceType == value)
                {
                    return;
                }

                _DeviceType = value;
                Changed("DeviceType");
            }
        }

        private int _CLIQGroup;
        public int CLIQGroup
        {
            get { return _CLIQGroup; }
            set
            {
                if (_CLIQGroup == value)
                {
                    return;
                }

                _CLIQGroup = value;
                Changed("CLIQGroup");
            }
        }

        private int _CLIQUID;
        public int CLIQUID
        {
            get { return _CLIQUID; }
            set
            {
                if (_CLIQUID == value)
                {
                    return;
                }

                _CLIQUID = value;
                Changed("CLIQUID");
            }
        }

        private CLIQAPIProgrammingMode _ProgrammedMode;
        public CLIQAPIProgrammingMode ProgrammedMode
        {
            get { return _ProgrammedMode; }
            set
            {
                if (_ProgrammedMode == value)
                {
                    return;
                }

                _ProgrammedMode = value;
                Changed("ProgrammedMode");
            }
        }

        private byte _ASICVersion;
        public byte ASICVersion
        {
            get { return _ASICVersion; }
            set
            {
                if (_ASICVersion == value)
                {
                    return;
                }

                _ASICVersion = value;
                Changed("ASICVersion");
            }
        }

        /// <summary>
        /// Starts at None rather than the enum's zero value, so a new key always reports an
        /// explicit no-code state.
        /// </summary>
        private CLIQAPIFCode _CLIQFCode = CLIQAPIFCode.None;
        public CLIQAPIFCode CLIQFCode
        {
            get { return _CLIQFCode; }
            set
            {
                if (_CLIQFCode == value)
                {
                    return;
                }

                _CLIQFCode = value;
                Changed("CLIQFCode");
            }
        }

        /// <summary>
        /// Starts as a new instance so that AssignEntity can copy into it in place. The setter has
        /// no equality check and calls Changed on every assignment, even one that passes the same
        /// instance.
        /// </summary>
        private FirmwareVersion _FirmwareVersion = new FirmwareVersion();
        public FirmwareVersion FirmwareVersion
        {
            get { return _FirmwareVersion; }
            set { _FirmwareVersion = value; Changed("FirmwareVersion"); }
        }

        private HandOut _HandOut;
        public HandOut HandOut
        {
            get
            {
                // An ID of 0 means no hand-out and returns null without calling the finder.
                if (_IDHandOut == 0)
                {
                    return null;
                }

                // A non-null result is cached until IDHandOut changes. If the finder returns null,
                // it is called again on the next read.
                if (_HandOut == null)
                {
                    _HandOut = new HandOutLazyFinder().Get(IDSystem, IDHandOut);
                }

                return _HandOut;
            }
        }

        private HandIn _HandIn;
        public HandIn HandIn
        {
            get
            {
                // Same pattern as HandOut: 0 means none, and a found record is cached until
                // IDHandIn changes.
                if (_IDHandIn == 0)
                {
                    return null;
                }

                if (_HandIn == null)
                {
                    _HandIn = new HandInLazyFinder().Get(IDSystem, IDHandIn);
                }

                return _HandIn;
            }
        }

        private KeyScheduleMode _ScheduleMode;
        public KeyScheduleMode ScheduleMode
        {
            get { return _ScheduleMode; }
            set
            {
                if (_ScheduleMode == value)
                {
                    return;
                }

                _ScheduleMode = value;

                // GenerateScheduleData runs before Changed, so listeners already see ScheduleData
                // of the new mode's type. Any schedule entries held for the old mode are
                // discarded, even when switching back to a mode used before.
                GenerateScheduleData(value);
                Changed("ScheduleMode");
            }
        }

        /// <summary>
        /// Holds a KeyStandardSchedule, a KeyAdvancedSchedule or null, depending on ScheduleMode.
        /// </summary>
        private Object _ScheduleData = null;
        public Object ScheduleData
        {
            get { return _ScheduleData; }
            set
            {
                // There is no equality or type check here. Callers must store the schedule type
                // that matches ScheduleMode, because CloneEntity, AssignEntity and Compare cast it
                // according to the mode.
                _ScheduleData = value;

                Changed("ScheduleData");
            }
        }

        private KeyValidityMode _ValidityMode;
        public KeyValidityMode ValidityMode
        {
            get { return _ValidityMode; }
            set
            {
                if (_ValidityMode == value)
                {
                    return;
                }

                _ValidityMode = value;
                Changed("ValidityMode");
                // ValidityFields_Changed also raises ValidityMode again, together with the other
                // two validity properties, so all three are announced after any one of them
                // changes.
                ValidityFields_Changed();
            }
        }

        /// <summary>
        /// Although the type is nullable, the default is DateTime.MinValue rather than null, so
        /// code testing for an unset date must handle both MinValue and null.
        /// </summary>
        private DateTime? _ValidityFrom = DateTime.MinValue;
        public DateTime? ValidityFrom
        {
            get { return _ValidityFrom; }
            set
            {
                if (_ValidityFrom == value)
                {
                    return;
                }

                _ValidityFrom = value;
                Changed("ValidityFrom");
                ValidityFields_Changed();
            }
        }

        private DateTime? _ValidityTo = DateTime.MinValue;
        public DateTime? ValidityTo
        {
            get { return _ValidityTo; }
            set
            {
                if (_ValidityTo == value)
                {
                    return;
                }

                _ValidityTo = value;
                Changed("ValidityTo");
                ValidityFields_Changed();
            }
        }

        private DateTime? _DSTSummer = DateTime.MinValue;
        public DateTime? DSTSummer
        {
            get { return _DSTSummer; }
            set
            {
                if (_DSTSummer == value)
                {
                    return;
                }

                _DSTSummer = value;
                Changed("DSTSummer");
                // The DST dates also call ValidityFields_Changed, so editing them re-announces the
                // three validity properties even though Validate does not read the DST fields.
                ValidityFields_Changed();
            }
        }

        private DateTime? _DSTWinter = DateTime.MinValue;
        public DateTime? DSTWinter
        {
            get { return _DSTWinter; }
            set
            {
                if (_DSTWinter == value)
                {
                    return;
                }

                _DSTWinter = value;
                Changed("DSTWinter");
                ValidityFields_Changed();
            }
        }

        private JobElementStatus _JobElementStatus;
        public JobElementStatus JobElementStatus
        {
            get { return _JobElementStatus; }
            set
            {
                if (_JobElementStatus == value)
                {
                    return;
                }

                _JobElementStatus = value;
                Changed("JobElementStatus");
            }
        }

        /// <summary>
        /// Like the DST dates, it starts at MinValue, is nullable and triggers
        /// ValidityFields_Changed.
        /// </summary>
        private DateTime? _LastDSTUpdate = DateTime.MinValue;
        public DateTime? LastDSTUpdate
        {
            get { return _LastDSTUpdate; }
            set
            {
                if (_LastDSTUpdate == value)
                {
                    return;
                }

                _LastDSTUpdate = value;
                Changed("LastDSTUpdate");
                ValidityFields_Changed();
            }
        }

        private string _StatusChangedNotes = "";
        public string StatusChangedNotes
        {
            get { return _StatusChangedNotes; }
            set
            {
                if (_StatusChangedNotes == value)
                {
                    return;
                }

                _StatusChangedNotes = value;
                Changed("StatusChangedNotes");
                ValidityFields_Changed();
            }
        }

        /// <summary>
        /// Unlike the validity dates this is a non-nullable DateTime, so MinValue is the only way
        /// to mark it as unset.
        /// </summary>
        private DateTime _LastAuditTrailSavingDateTime = DateTime.MinValue;
        public DateTime LastAuditTrailSavingDateTime
        {
            get
            { return _LastAuditTrailSavingDateTime; }

            set
            {
                if (_LastAuditTrailSavingDateTime == value)
                {
                    return;
                }

                _LastAuditTrailSavingDateTime = value;
                Changed("LastAuditTrailSavingDateTime");
                ValidityFields_Changed();
            }
        }

        private string _ArticleNumber = "";
        public string ArticleNumber
        {
            get { return _ArticleNumber; }
            set
            {
                if (_ArticleNumber == value)
                {
                    return;
                }

                _ArticleNumber = value;
                Changed("ArticleNumber");
            }
        }

        /// <summary>
        /// UseSchedule is stored and compared independently of ScheduleMode. Setting it neither
        /// creates nor clears ScheduleData.
        /// </summary>
        private bool _UseSchedule;
        public bool UseSchedule
        {
            get { return _UseSchedule; }
            set
            {
                if (_UseSchedule == value)
                {
                    return;
                }

                _UseSchedule = value;
                Changed("UseSchedule");
            }
        }

        /// <summary>
        /// Stored without calling Changed, as are ScheduleMaxSize, LOTMaxSize and LOTCurrentSize.
        /// Validate has no case for any of them.
        /// </summary>
        private int _LOALMaxSize;
        public int LOALMaxSize
        {
            get { return _LOALMaxSize; }
            set
            {
                if (_LOALMaxSize == value)
                {
                    return;
                }

                _LOALMaxSize = value;
            }
        }

        /// <summary>
        /// MinValue means no remote update has been recorded, and RevalidationTo then reports no
        /// deadline.
        /// </summary>
        private DateTime _LastRemoteUpdate = DateTime.MinValue;
        public DateTime LastRemoteUpdate
        {
            get { return _LastRemoteUpdate; }
            set
            {
                if (_LastRemoteUpdate == value)
                {
                    return;
                }

                _LastRemoteUpdate = value;
                Changed("LastRemoteUpdate");
                ValidityFields_Changed();
            }
        }

        private int _ScheduleMaxSize;
        public int ScheduleMaxSize
        {
            get { return _ScheduleMaxSize; }
            set
            {
                if (_ScheduleMaxSize == value)
                {
                    return;
                }

                _ScheduleMaxSize = value;
            }
        }

        private bool _Revalidable = false;
        public bool Revalidable
        {
            get { return _Revalidable; }
            set
            {
                if (_Revalidable == value)
                {
                    return;
                }

                _Revalidable = value;
                Changed("Revalidable");
            }
        }

        /// <summary>
        /// Validate checks this value together with Revalidable. Setting Revalidable raises only
        /// its own name, not EndRevalidation.
        /// </summary>
        private DateTime _EndRevalidation = DateTime.MinValue;
        public DateTime EndRevalidation
        {
            get { return _EndRevalidation; }
            set
            {
                if (_EndRevalidation == value)
                {
                    return;
                }

                _EndRevalidation = value;
                Changed("EndRevalidation");
                ValidityFields_Changed();
            }
        }

        /// <summary>
        /// Computed on each read and never stored. It is the time of the last remote update plus
        /// the configured revalidation period.
        /// </summary>
        public DateTime RevalidationTo
        {
            get
            {
                // Both conditions must hold. A key that is not revalidable, or that was never
                // updated remotely, falls through to MinValue.
                if (this.Revalidable == true && this.LastRemoteUpdate != DateTime.MinValue)
                {
                    // The configured period is read from ProgramContext.Current on every call,
                    // converted into separate day, hour and minute parts, and added in that order.
                    // For example, parts of 1, 2 and 30 applied to an update at 10:00 give 12:30
                    // on the next day.
                    int days = new ConfigurationRevalidationTimeUtils().ValueToRevalidationDays(ProgramContext.Current.Remote.RevalidationPeriod);
                    int hours = new ConfigurationRevalidationTimeUtils().ValueToRevalidationHours(ProgramContext.Current.Remote.RevalidationPeriod);
                    int minutes = new ConfigurationRevalidationTimeUtils().ValueToRevalidationMinutes(ProgramContext.Current.Remote.RevalidationPeriod);
                    return this.LastRemoteUpdate.AddDays(days).AddHours(hours).AddMinutes(minutes);
                }

                // MinValue serves as the "no revalidation deadline" result, matching the unset
                // value of LastRemoteUpdate.
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Whether the key's accesses may be programmed when it is inserted, and whether a
        /// programming of it is still pending.
        /// </summary>
        public bool AllowAccessProgramming { get; set; }

        /// <summary>
        /// Both of these are plain auto-properties. They raise no Changed, are not copied by
        /// CloneEntity or AssignEntity, and are not checked by Compare, so a clone starts with both
        /// false.
        /// </summary>
        public bool ProgrammingPending { get; set; }

        private bool _AutomaticAT = false;
        public bool AutomaticAT
        {
            get { return _AutomaticAT; }
            set
            {
                if (_AutomaticAT == value)
                {
                    return;
                }

                _AutomaticAT = value;
                Changed("AutomaticAT");
            }
        }

        private int _LOTMaxSize;
        public int LOTMaxSize
        {
            get { return _LOTMaxSize; }
            set
            {
                if (_LOTMaxSize == value)
                {
                    return;
                }

                _LOTMaxSize = value;
            }
        }

        private int _LOTCurrentSize;
        public int LOTCurrentSize
        {
            get { return _LOTCurrentSize; }
            set
            {
                if (_LOTCurrentSize == value)
                {
                    return;
                }

                _LOTCurrentSize = value;
            }
        }
        #endregion
        #region Methods

        #region Overrides
        /// <summary>
        /// Returns a default CustomValidationResult for every column without a case here. That
        /// covers all ID, device, schedule and date fields other than the three validity fields and
        /// EndRevalidation.
        /// </summary>
        protected override CustomValidationResult Validate(string columnName)
        {
            switch (columnName)
            {
                case "Name": return new ElectronicKeyValidator().ValidateName(this.Name);
                case "Marking": return new ElectronicKeyValidator().ValidateMarking(this.Marking);
                case "AltMarking": return new ElectronicKeyValidator().ValidateAltMarking(this.AltMarking);
                case "Notes": return new ElectronicKeyValidator().ValidateNotes(this.Notes);
                case "ValidityMode":
                {
                    // The three validity checks run only when the program context defines the
                    // KeyValidity special case. Otherwise they return an empty result whatever the
                    // dates are.
                    if (ProgramContext.Current.Validation.SpecialValidationCases.IsCaseTypeDefined(SpecialValidationCaseType.KeyValidity) == false)
                    {
                        return new CustomValidationResult();
                    }
                    else
                    {
                        // Reading HandOut here can cause a finder lookup when IDHandOut is
                        // non-zero and no record is cached yet.
                        return new ElectronicKeyValidator().ValidateValidityMode(this.ValidityMode, this.ValidityFrom, this.ValidityTo, this.HandOut);
                    }
                }
                case "ValidityFrom":
                {
                    if (ProgramContext.Current.Validation.SpecialValidationCases.IsCaseTypeDefined(SpecialValidationCaseType.KeyValidity) == false)
                    {
                        return new CustomValidationResult();
                    }
                    else
                    {
                        // Unlike the mode and end-date checks, the start-date check does not
                        // receive the hand-out.
                        return new ElectronicKeyValidator().ValidateValidityFrom(this.ValidityMode, this.ValidityFrom, this.ValidityTo);
                    }
                }
                case "ValidityTo":
                {
                    if (ProgramContext.Current.Validation.SpecialValidationCases.IsCaseTypeDefined(SpecialValidationCaseType.KeyValidity) == false)
                    {
                        return new CustomValidationResult();
                    }
                    else
                    {
                        return new ElectronicKeyValidator().ValidateValidityTo(this.ValidityMode, this.ValidityFrom, this.ValidityTo, this.HandOut);
                    }
                }
                case "ArticleNumber": return new ElectronicKeyValidator().ValidateArticleNumber(this.ArticleNumber);
                // Passes Revalidable so the validator can judge the end date in light of whether
                // revalidation is enabled.
                case "EndRevalidation": return new ElectronicKeyValidator().ValidateEndRevalidation(this.EndRevalidation, this.Revalidable);
            }
            return new CustomValidationResult();
        }
        #endregion
        #region Clone, Compare and Assign
        /// <summary>
        /// Builds a new key by assigning each property through its setter, so the copy raises
        /// change notifications on itself as it is filled. The cached holder, hand-out and hand-in
        /// records are not copied; the copy fetches them by ID when they are first read.
        /// </summary>
        public ElectronicKey CloneEntity()
        {
            ElectronicKey electronicKey = new ElectronicKey();

            electronicKey.IDSystem = IDSystem;
            electronicKey.ID = ID;

            electronicKey.IDExternal = IDExternal;
            electronicKey.IDKeyLine = IDKeyLine;
            electronicKey.IDKeyGroup = IDKeyGroup;
            electronicKey.Name = Name;
            electronicKey.Marking = Marking;
            electronicKey.AltMarking = AltMarking;
            electronicKey.Status = Status;
            electronicKey.Notes = Notes;
            
            electronicKey.IDKeyHolder = IDKeyHolder;
            electronicKey.IDHandOut = IDHandOut;
            electronicKey.IDHandIn = IDHandIn;
            electronicKey.DeviceType = DeviceType;
            electronicKey.CLIQGroup = CLIQGroup;
            electronicKey.CLIQUID = CLIQUID;
            electronicKey.ProgrammedMode = ProgrammedMode;
            electronicKey.ASICVersion = ASICVersion;
            electronicKey.CLIQFCode = CLIQFCode;

            // Clones the firmware version rather than sharing the instance, so later edits to
            // either key's version do not affect the other.
            electronicKey.FirmwareVersion = FirmwareVersion.CloneEntity();

            electronicKey.ValidityMode = ValidityMode;
            electronicKey.ValidityFrom = ValidityFrom;
            electronicKey.ValidityTo = ValidityTo;

            // ScheduleMode must be set before ScheduleData. Its setter creates a fresh empty
            // schedule, which the switch below then replaces with a clone of this key's schedule.
            electronicKey.ScheduleMode = ScheduleMode;
            electronicKey.DSTSummer = DSTSummer;
            electronicKey.DSTWinter = DSTWinter;
            electronicKey.LastDSTUpdate = LastDSTUpdate;
            electronicKey.JobElementStatus = JobElementStatus;
            electronicKey.UseSchedule = UseSchedule;
            // The cast requires ScheduleData to hold the type matching ScheduleMode; otherwise it
            // throws InvalidCastException. A null schedule in Standard or Advanced mode throws
            // NullReferenceException when CloneEntity is called on it.
            switch (ScheduleMode)
            {
                case KeyScheduleMode.Standard: electronicKey.ScheduleData = ((KeyStandardSchedule)ScheduleData).CloneEntity(); break;
                case KeyScheduleMode.Advanced: electronicKey.ScheduleData = ((KeyAdvancedSchedule)ScheduleData).CloneEntity(); break;
                default: electronicKey.ScheduleData = null; break;
            }
            electronicKey.StatusChangedNotes = StatusChangedNotes;
            electronicKey.LastAuditTrailSavingDateTime = LastAuditTrailSavingDateTime;

            electronicKey.ArticleNumber = ArticleNumber;

            electronicKey.LOALMaxSize = LOALMaxSize;
            electronicKey.LastRemoteUpdate = LastRemoteUpdate;
            electronicKey.ScheduleMaxSize = ScheduleMaxSize;
            electronicKey.Revalidable = Revalidable;
            electronicKey.EndRevalidation = EndRevalidation;

            electronicKey.AutomaticAT = AutomaticAT;

            electronicKey.LOTMaxSize = LOTMaxSize;
            electronicKey.LOTCurrentSize = LOTCurrentSize;

            return electronicKey;
        }

        /// <summary>
        /// Copies every field of the given key into this instance through the setters, keeping this
        /// object's identity. Because of the equality guards, only the values that differ raise
        /// notifications.
        /// </summary>
        public void AssignEntity(ElectronicKey electronicKey)
        {
            this.IDSystem = electronicKey.IDSystem;
            // IDSystem and ID are overwritten too, so after this call the instance refers to the
            // same stored key as the source.
            this.ID = electronicKey.ID;

            IDExternal = electronicKey.IDExternal;
            IDKeyLine = electronicKey.IDKeyLine;
            IDKeyGroup = electronicKey.IDKeyGroup;
            Name = electronicKey.Name;
            Marking = electronicKey.Marking;
            AltMarking = electronicKey.AltMarking;
            Notes = electronicKey.Notes;

            // Assigning the holder, hand-out and hand-in IDs through the setters clears the cached
            // records only when an ID actually changes.
            IDKeyHolder = electronicKey.IDKeyHolder;
            Status = electronicKey.Status;
            IDHandOut = electronicKey.IDHandOut;
            IDHandIn = electronicKey.IDHandIn;
            DeviceType = electronicKey.DeviceType;
            CLIQGroup = electronicKey.CLIQGroup;
            CLIQUID = electronicKey.CLIQUID;
            ProgrammedMode = electronicKey.ProgrammedMode;
            ASICVersion = electronicKey.ASICVersion;
            CLIQFCode = electronicKey.CLIQFCode;

            // Copies into the existing FirmwareVersion object instead of replacing it, so
            // references to this key's version stay valid.
            FirmwareVersion.AssignEntity(electronicKey.FirmwareVersion);

            ValidityMode = electronicKey.ValidityMode;
            ValidityFrom = electronicKey.ValidityFrom;
            ValidityTo = electronicKey.ValidityTo;

            // If the mode differs, the setter has just created an empty schedule of the new type;
            // if it is the same, the existing schedule object is kept. In both cases the switch
            // below copies the source schedule into that object.
            ScheduleMode = electronicKey.ScheduleMode;
            DSTSummer = electronicKey.DSTSummer;
            DSTWinter = electronicKey.DSTWinter;
            LastDSTUpdate = electronicKey.LastDSTUpdate;
            JobElementStatus = electronicKey.JobElementStatus;
            UseSchedule = electronicKey.UseSchedule;
            switch (ScheduleMode)
            {
                // Requires both this key's and the source's ScheduleData to hold the type that
                // matches the shared mode.
                case KeyScheduleMode.Standard: ((KeyStandardSchedule)ScheduleData).AssignEntity(((KeyStandardSchedule)electronicKey.ScheduleData)); break;
                case KeyScheduleMode.Advanced: ((KeyAdvancedSchedule)ScheduleData).AssignEntity(((KeyAdvancedSchedule)electronicKey.ScheduleData)); break;
                default: electronicKey.ScheduleData = null; break;
            }
            StatusChangedNotes = electronicKey.StatusChangedNotes;
            LastAuditTrailSavingDateTime = electronicKey.LastAuditTrailSavingDateTime;

            ArticleNumber = electronicKey.ArticleNumber;

            LOALMaxSize = electronicKey.LOALMaxSize;
            LastRemoteUpdate = electronicKey.LastRemoteUpdate;
            ScheduleMaxSize = electronicKey.ScheduleMaxSize;
            Revalidable = electronicKey.Revalidable;
            EndRevalidation = electronicKey.EndRevalidation;

            AutomaticAT = electronicKey.AutomaticAT;

            LOTMaxSize = electronicKey.LOTMaxSize;
            LOTCurrentSize = electronicKey.LOTCurrentSize;
        }

        /// <summary>
        /// Checks the keys field by field in a fixed order and returns false at the first
        /// difference. It returns true only when every checked field matches. Passing null for
        /// either key throws NullReferenceException on the first access.
        /// </summary>
        public static bool Compare(ElectronicKey electronicKey1, ElectronicKey electronicKey2)
        {
            if (electronicKey1.IDSystem != electronicKey2.IDSystem)
            {
                return false;
            }

            if (electronicKey1.ID != electronicKey2.ID)
            {
                return false;
            }

            if (electronicKey1.IDExternal != electronicKey2.IDExternal)
            {
                return false;
            }

            if (electronicKey1.IDKeyLine != electronicKey2.IDKeyLine)
            {
                return false;
            }

            if (electronicKey1.IDKeyGroup != electronicKey2.IDKeyGroup)
            {
                return false;
            }

            if (electronicKey1.Name != electronicKey2.Name)
            {
                return false;
            }

            if (electronicKey1.Marking != electronicKey2.Marking)
            {
                return false;
            }

            if (electronicKey1.AltMarking != electronicKey2.AltMarking)
            {
                return false;
            }

            if (electronicKey1.Notes != electronicKey2.Notes)
            {
                return false;
            }

            if (electronicKey1.IDKeyHolder != electronicKey2.IDKeyHolder)
            {
                return false;
            }

            if (electronicKey1.Status != electronicKey2.Status)
            {
                return false;
            }

            if (electronicKey1.IDHandOut != electronicKey2.IDHandOut)
            {
                return false;
            }

            if (electronicKey1.IDHandIn != electronicKey2.IDHandIn)
            {
                return false;
            }

            if (electronicKey1.DeviceType != electronicKey2.DeviceType)
            {
                return false;
            }

            if (electronicKey1.CLIQGroup != electronicKey2.CLIQGroup)
            {
                return false;
            }

            if (electronicKey1.CLIQUID != electronicKey2.CLIQUID)
            {
                return false;
            }

            if (electronicKey1.ProgrammedMode != electronicKey2.ProgrammedMode)
            {
                return false;
            }

            if (electronicKey1.ASICVersion != electronicKey2.ASICVersion)
            {
                return false;
            }

            if (electronicKey1.CLIQFCode != electronicKey2.CLIQFCode)
            {
                return false;
            }

            // Firmware versions are compared by value through their own Compare, not by reference.
            if(FirmwareVersion.Compare(electronicKey1.FirmwareVersion, electronicKey2.FirmwareVersion)==false)
            {
                return false;
            }

            if (electronicKey1.ValidityMode != electronicKey2.ValidityMode)
            {
                return false;
            }

            if (electronicKey1.ValidityFrom != electronicKey2.ValidityFrom)
            {
                return false;
            }

            if (electronicKey1.ValidityTo != electronicKey2.ValidityTo)
            {
                return false;
            }

            if (electronicKey1.DSTSummer != electronicKey2.DSTSummer)
            {
                return false;
            }

            if (electronicKey1.DSTWinter != electronicKey2.DSTWinter)
            {
                return false;
            }

            if (electronicKey1.LastDSTUpdate != electronicKey2.LastDSTUpdate)
            {
                return false;
            }

            if (electronicKey1.JobElementStatus != electronicKey2.JobElementStatus)
            {
                return false;
            }

            // ScheduleMode equality is checked before the switch, so switching on the first key's
            // mode is enough to cast both keys' schedules to the same type.
            if (electronicKey1.ScheduleMode != electronicKey2.ScheduleMode)
            {
                return false;
            }

            if (electronicKey1.UseSchedule != electronicKey2.UseSchedule)
            {
                return false;
            }

            switch (electronicKey1.ScheduleMode)
            {
                case KeyScheduleMode.Standard:
                    // Both schedules must be non-null instances of the type matching the mode for
                    // the cast and the comparison to succeed.
                    if (KeyStandardSchedule.Compare((KeyStandardSchedule)electronicKey1.ScheduleData, (KeyStandardSchedule)electronicKey2.ScheduleData) == false)
                    {
                        return false;
                    }    
                    break;
                case KeyScheduleMode.Advanced:
                    if (KeyAdvancedSchedule.Compare((KeyAdvancedSchedule)electronicKey1.ScheduleData, (KeyAdvancedSchedule)electronicKey2.ScheduleData) == false)
                    {
                        return false;
                    }
                    break;
                default:
                    if (electronicKey1.DeviceType != KeyDeviceType.NormalKey)
                    {
                        return false;
                    } break;
            }

            if (electronicKey1.StatusChangedNotes != electronicKey2.StatusChangedNotes)
            {
                return false;
            }

            // The audit-trail time is part of equality, so two keys that differ only in when their
            // audit trail was last saved are reported as different.
            if (electronicKey1.LastAuditTrailSavingDateTime != electronicKey2.LastAuditTrailSavingDateTime)
            {
                return false;
            }

            if (electronicKey1.ArticleNumber != electronicKey2.ArticleNumber)
            {
                return false;
            }

            if (electronicKey1.LOALMaxSize != electronicKey2.LOALMaxSize)
            {
                return false;
            }

            if (electronicKey1.LastRemoteUpdate != electronicKey2.LastRemoteUpdate)
            {
                return false;
            }

            if (electronicKey1.ScheduleMaxSize != electronicKey2.ScheduleMaxSize)
            {
                return false;
            }

            if (electronicKey1.Revalidable != electronicKey2.Revalidable)
            {
                return false;
            }

            if (electronicKey1.EndRevalidation != electronicKey2.EndRevalidation)
            {
                return false;
            }

            if (electronicKey1.AutomaticAT != electronicKey2.AutomaticAT)
            {
                return false;
            }

            if (electronicKey1.LOTMaxSize != electronicKey2.LOTMaxSize)
            {
                return false;
            }

            if (electronicKey1.LOTCurrentSize != electronicKey2.LOTCurrentSize)
            {
                return false;
            }

            return true;
        }
        #endregion
        #region Utils
        /// <summary>
        /// Writes the backing field directly, so no ScheduleData change is raised; the ScheduleMode
        /// setter announces only ScheduleMode. Modes other than Standard and Advanced leave
        /// ScheduleData null.
        /// </summary>
        private void GenerateScheduleData(KeyScheduleMode scheduleMode)
        {
            switch(scheduleMode)
            {
                case KeyScheduleMode.Standard: _ScheduleData = new KeyStandardSchedule(); break;
                case KeyScheduleMode.Advanced: _ScheduleData = new KeyAdvancedSchedule(); break;
                default: _ScheduleData = null; break;
            }
        }

        /// <summary>
        /// Announces all three validity properties together because Validate checks each one
        /// against the others: the mode and end-date checks read both dates, and the start-date
        /// check reads the mode and the end date. For example, moving ValidityTo earlier also
        /// re-announces ValidityFrom, so a result that depends on the pair is read again.
        /// </summary>
        private void ValidityFields_Changed()
        {
            Changed("ValidityFrom");
            Changed("ValidityTo");
            Changed("ValidityMode");
        }
        #endregion
        #endregion
    }
}
