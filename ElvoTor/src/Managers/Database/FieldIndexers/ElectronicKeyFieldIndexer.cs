using System;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils.KeySchedules;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Column positions of electronic key rows, and the ElectronicKey read from the current row. Every index starts at -1, meaning not yet located.
    /// </summary>
    public class ElectronicKeyFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int IDExternal = -1;
        public int IDKeyLine = -1;
        public int IDKeyGroup = -1;
        public int Name = -1;
        public int Marking = -1;
        public int AltMarking = -1;
        public int Notes = -1;
        public int DeviceType = -1;
        public int Status = -1;
        public int IDKeyHolder = -1;
        public int IDHandOut = -1;
        public int IDHandIn = -1;
        public int ASICVersion = -1;
        public int CLIQFCode = -1;
        public int CLIQGroup = -1;
        public int CLIQUID = -1;
        public int ProgrammedMode = -1;
        public int FirmwareVersionMajor = -1;
        public int FirmwareVersionMinor = -1;
        public int FirmwareVersionStamp = -1;
        public int ScheduleMode = -1;
        public int ScheduleData = -1;
        public int ValidityMode = -1;
        public int ValidityFrom = -1;
        public int ValidityTo = -1;
        public int DSTSummer = -1;
        public int DSTWinter = -1;
        public int JobElementStatus = -1;
        public int LastDSTUpdate = -1;
        public int StatusChangedNotes = -1;
        public int LastAuditTrailSavingDateTime = -1;
        public int ArticleNumber = -1;
        public int UseSchedule = -1;
        public int LOALMaxSize = -1;
        public int LastRemoteUpdate = -1;
        public int ScheduleMaxSize = -1;
        public int Revalidable = -1;
        public int EndRevalidation = -1;
        public int AutomaticAT = -1;
        public int LOTMaxSize = -1;
        public int LOTCurrentSize = -1;

        public ElectronicKeyFieldIndexer()
        {
        }

        public bool IsInitialized
        {
            get { return IDSystem != -1; }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            IDExternal = rows.GetFieldIndex("IDExternal");
            IDKeyLine = rows.GetFieldIndex("IDKeyLine");
            IDKeyGroup = rows.GetFieldIndex("IDKeyGroup");
            Name = rows.GetFieldIndex("Name");
            Marking = rows.GetFieldIndex("Marking");
            AltMarking = rows.GetFieldIndex("AltMarking");
            Notes = rows.GetFieldIndex("Notes");
            DeviceType = rows.GetFieldIndex("DeviceType");
            Status = rows.GetFieldIndex("Status");
            IDKeyHolder = rows.GetFieldIndex("IDKeyHolder");
            IDHandOut = rows.GetFieldIndex("IDHandOut");
            IDHandIn = rows.GetFieldIndex("IDHandIn");
            ASICVersion = rows.GetFieldIndex("ASICVersion");
            CLIQFCode = rows.GetFieldIndex("CLIQFCode");
            CLIQGroup = rows.GetFieldIndex("CLIQGroup");
            CLIQUID = rows.GetFieldIndex("CLIQUID");
            ProgrammedMode = rows.GetFieldIndex("ProgrammedMode");
            FirmwareVersionMajor = rows.GetFieldIndex("FirmwareVersionMajor");
            FirmwareVersionMinor = rows.GetFieldIndex("FirmwareVersionMinor");
            FirmwareVersionStamp = rows.GetFieldIndex("FirmwareVersionStamp");
            ScheduleMode = rows.GetFieldIndex("ScheduleMode");
            ScheduleData = rows.GetFieldIndex("ScheduleData");
            ValidityMode = rows.GetFieldIndex("ValidityMode");
            ValidityFrom = rows.GetFieldIndex("ValidityFrom");
            ValidityTo = rows.GetFieldIndex("ValidityTo");
            DSTSummer = rows.GetFieldIndex("DSTSummer");
            DSTWinter = rows.GetFieldIndex("DSTWinter");
            JobElementStatus = rows.GetFieldIndex("JobElementStatus");
            LastDSTUpdate = rows.GetFieldIndex("LastDSTUpdate");
            StatusChangedNotes = rows.GetFieldIndex("StatusChangedNotes");
            LastAuditTrailSavingDateTime = rows.GetFieldIndex("LastAuditTrailSavingDateTime");
            ArticleNumber = rows.GetFieldIndex("ArticleNumber");
            UseSchedule = rows.GetFieldIndex("UseSchedule");
            LOALMaxSize = rows.GetFieldIndex("LOALMaxSize");
            LastRemoteUpdate = rows.GetFieldIndex("LastRemoteUpdate");
            ScheduleMaxSize = rows.GetFieldIndex("ScheduleMaxSize");
            Revalidable = rows.GetFieldIndex("Revalidable");
            EndRevalidation = rows.GetFieldIndex("EndRevalidation");
            AutomaticAT = rows.GetFieldIndex("AutomaticAT");
            LOTMaxSize = rows.GetFieldIndex("LOTMaxSize");
            LOTCurrentSize = rows.GetFieldIndex("LOTCurrentSize");
        }

        /// <summary>
        /// Validation is suspended so stored values are loaded as they are.
        /// </summary>
        public ElectronicKey Read(IDatabaseRows rows)
        {
            using (new ValidationsIgnorer())
            {
                ElectronicKey rec = new ElectronicKey();

                rec.IDSystem = rows.GetInteger(IDSystem);
                rec.ID = rows.GetInteger(ID);
                rec.IDExternal = rows.GetString(IDExternal);
                rec.IDKeyLine = rows.GetInteger(IDKeyLine);
                rec.IDKeyGroup = rows.GetInteger(IDKeyGroup);
                rec.Name = rows.GetString(Name);
                rec.Marking = rows.GetString(Marking);
                rec.AltMarking = rows.GetString(AltMarking);
                rec.Notes = rows.GetString(Notes);
                rec.DeviceType = (KeyDeviceType)rows.GetByte(DeviceType);
                rec.Status = (KeyStatus)rows.GetByte(Status);
                rec.IDKeyHolder = rows.GetInteger(IDKeyHolder);
                rec.IDHandOut = rows.GetInteger(IDHandOut);
                rec.IDHandIn = rows.GetInteger(IDHandIn);
                rec.ASICVersion = rows.GetByte(ASICVersion);
                rec.CLIQFCode = (CLIQAPIFCode)rows.GetByte(CLIQFCode);
                rec.CLIQGroup = rows.GetInteger(CLIQGroup);
                rec.CLIQUID = rows.GetInteger(CLIQUID);
                rec.ProgrammedMode = (CLIQAPIProgrammingMode)rows.GetByte(ProgrammedMode);
                rec.FirmwareVersion = new FirmwareVersion(rows.GetInteger(FirmwareVersionMajor), rows.GetInteger(FirmwareVersionMinor), rows.GetInteger(FirmwareVersionStamp));
                // The mode is set first: its setter replaces ScheduleData with an empty schedule.
                rec.ScheduleMode = (KeyScheduleMode)rows.GetByte(ScheduleMode);
                rec.ScheduleData = new KeyScheduleUtils().BytesToKeyScheduleData(rec.ScheduleMode, rows.GetBytes(ScheduleData));
                rec.ValidityMode = (KeyValidityMode)rows.GetByte(ValidityMode);
                rec.ValidityFrom = NullIfMinValue(rows.GetDateTime(ValidityFrom));
                rec.ValidityTo = NullIfMinValue(rows.GetDateTime(ValidityTo));
                rec.DSTSummer = NullIfMinValue(rows.GetDateTime(DSTSummer));
                rec.DSTWinter = NullIfMinValue(rows.GetDateTime(DSTWinter));
                rec.JobElementStatus = (JobElementStatus)rows.GetByte(JobElementStatus);
                rec.LastDSTUpdate = NullIfMinValue(rows.GetDateTime(LastDSTUpdate));
                rec.StatusChangedNotes = rows.GetString(StatusChangedNotes);
                rec.LastAuditTrailSavingDateTime = rows.GetDateTime(LastAuditTrailSavingDateTime);
                rec.ArticleNumber = rows.GetString(ArticleNumber);
                rec.UseSchedule = rows.GetBoolean(UseSchedule);
                rec.LOALMaxSize = rows.GetInteger(LOALMaxSize);
                rec.LastRemoteUpdate = rows.GetDateTime(LastRemoteUpdate);
                rec.ScheduleMaxSize = rows.GetInteger(ScheduleMaxSize);
                rec.Revalidable = rows.GetBoolean(Revalidable);
                rec.EndRevalidation = rows.GetDateTime(EndRevalidation);
                rec.AutomaticAT = rows.GetBoolean(AutomaticAT);
                rec.LOTMaxSize = rows.GetInteger(LOTMaxSize);
                rec.LOTCurrentSize = rows.GetInteger(LOTCurrentSize);

                return rec;
            }
        }

        /// <summary>
        /// An empty date comes back from the rows as DateTime.MinValue and is stored as null.
        /// </summary>
        private static DateTime? NullIfMinValue(DateTime value)
        {
            return value == DateTime.MinValue ? null : value;
        }
    }
}
