/*
 * Defines three SGUFI section record types and one post-read hook. The window-schedule record
 * reads six integers. The 1.0 schedule record reads an ID, two strings, a delete flag, a start,
 * end and work flag for each weekday from Sunday to Saturday, and a block of date, daylight-saving
 * and time-zone values. The 1.1 schedule record inherits all of that and reads one more integer
 * after it. Each Read calls base.Read first and reads its own fields only when CanReadMoreFields
 * accepts its version. The post-reader is tied to the WindowSchedules section type and appends
 * each record it is given to the import context's WindowSchedules collection.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Schedules
{
    /// <summary>
    /// The attribute links this post-reader to the WindowSchedules section type, the same type
    /// tagged on SGUFISectionWindowSchedules_1_0 below.
    /// </summary>
    [SGUFISectionPostReaderClass(SGUFISectionType.WindowSchedules)]
    public class SGUFIWindowSchedulesReader : ISGUFISectionPostReader
    {
        public SGUFIWindowSchedulesReader()
        {
        }

        /// <summary>
        /// scheduleData is dynamic, so the Add call is bound at run time. If the object's runtime
        /// type does not fit the collection's Add, the call fails with a runtime binder exception
        /// rather than a compile error.
        /// </summary>
        public void PostRead(SGUFIImportContext importContext, dynamic scheduleData, int index)
        {
            importContext.Data.WindowSchedules.Add(scheduleData);
        }
    }

    /// <summary>
    /// The attribute pairs this class with the WindowSchedules section type at version 1, 0,
    /// matching the version checked in its Read.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.WindowSchedules, 1, 0)]
    public class SGUFISectionWindowSchedules_1_0 : SGUFISectionData
    {
        public SGUFISectionWindowSchedules_1_0()
        {
        }

        /// <summary>
        /// IDSystem, PID, PIDKey, PIDCyl, StartDT and EndDT are all plain ints with no validation.
        /// StartDT and EndDT are kept as raw integers and are not converted to DateTime here.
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

        int m_pid;
        public int PID
        {
            get
            {
                return m_pid;
            }
            set
            {
                m_pid = value;
            }
        }

        int m_pidKey;
        public int PIDKey
        {
            get
            {
                return m_pidKey;
            }
            set
            {
                m_pidKey = value;
            }
        }

        int m_pidCyl;
        public int PIDCyl
        {
            get
            {
                return m_pidCyl;
            }
            set
            {
                m_pidCyl = value;
            }
        }

        int m_startDT;
        public int StartDT
        {
            get
            {
                return m_startDT;
            }
            set
            {
                m_startDT = value;
            }
        }

        int m_endDT;
        public int EndDT
        {
            get
            {
                return m_endDT;
            }
            set
            {
                m_endDT = value;
            }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Runs first because the base part of the record precedes these six integers in the
            // stream.
            base.Read(reader, version);

            // If this check fails, no integer is read and all six properties stay 0.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            // The reads follow the stream layout, not the order in which the properties are
            // declared. PID is declared second but read last, after EndDT, and must stay last.
            IDSystem = reader.ReadInteger();
            PIDKey = reader.ReadInteger();
            PIDCyl = reader.ReadInteger();
            StartDT = reader.ReadInteger();
            EndDT = reader.ReadInteger();
            PID = reader.ReadInteger();
        }
    }
    /// <summary>
    /// This class extends the 1.0 Schedules record, inheriting every 1.0 property and reading one
    /// extra integer, PIDExtSchedule.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Schedules, 1, 1)]
    public class SGUFISectionSchedules_1_1 : SGUFISectionSchedules_1_0
    {
        public SGUFISectionSchedules_1_1()
        {
        }

        /// <summary>
        /// PIDExtSchedule stays 0 whenever Read returns before the final read.
        /// </summary>
        int m_pidExtSchedule;
        public int PIDExtSchedule
        {
            get
            {
                return m_pidExtSchedule;
            }
            set
            {
                m_pidExtSchedule = value;
            }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // base.Read here is SGUFISectionSchedules_1_0.Read. That method calls the
            // SGUFISectionData Read and then reads every 1.0 field, so PIDExtSchedule lies after
            // TimeInfoWorkMode in the stream.
            base.Read(reader, version);

            // This check is separate from the 1.0 one. If it fails after the 1.0 fields were read,
            // those fields stay filled and only PIDExtSchedule keeps 0.
            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
                return;

            PIDExtSchedule = reader.ReadInteger();
        }
    }
    /// <summary>
    /// The 1.0 Schedules record, which is also the base of the 1.1 class above. Declaring it after
    /// its subclass is valid C#.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Schedules, 1, 0)]
    public class SGUFISectionSchedules_1_0 : SGUFISectionData
    {
        public SGUFISectionSchedules_1_0()
        {
        }

        int m_pid;
        public int PID
        {
            get
            {
                return m_pid;
            }
            set
            {
                m_pid = value;
            }
        }

        /// <summary>
        /// ScheduleName and Description take whatever ReadString returns, and nothing here replaces
        /// a null or empty result.
        /// </summary>
        string m_scheduleName;
        public string ScheduleName
        {
            get
            {
                return m_scheduleName;
            }
            set
            {
                m_scheduleName = value;
            }
        }

        string m_description;
        public string Description
        {
            get
            {
                return m_description;
            }
            set
            {
                m_description = value;
            }
        }

        bool m_canDelete;
        public bool CanDelete
        {
            get
            {
                return m_canDelete;
            }
            set
            {
                m_canDelete = value;
            }
        }

        /// <summary>
        /// Each weekday from Sunday to Saturday has three properties: a short start, a short end
        /// and a bool work flag. Nothing checks that a start is before its end.
        /// </summary>
        short m_scheduleSunStart;
        public short ScheduleSunStart
        {
            get
            {
                return m_scheduleSunStart;
            }
            set
            {
                m_scheduleSunStart = value;
            }
        }

        short m_scheduleSunEnd;
        public short ScheduleSunEnd
        {
            get
            {
                return m_scheduleSunEnd;
            }
            set
            {
                m_scheduleSunEnd = value;
            }
        }

        bool m_scheduleSunWork;
        public bool ScheduleSunWork
        {
            get
            {
                return m_scheduleSunWork;
            }
            set
            {
                m_scheduleSunWork = value;
            }
        }

        short m_scheduleMonStart;
        public short ScheduleMonStart
        {
            get
            {
                return m_scheduleMonStart;
            }
            set
            {
                m_scheduleMonStart = value;
            }
        }

        short m_scheduleMonEnd;
        public short ScheduleMonEnd
        {
            get
            {
                return m_scheduleMonEnd;
            }
            set
            {
                m_scheduleMonEnd = value;
            }
        }

        bool m_scheduleMonWork;
        public bool ScheduleMonWork
        {
            get
            {
                return m_scheduleMonWork;
            }
            set
            {
                m_scheduleMonWork = value;
            }
        }

        short m_scheduleTueStart;
        public short ScheduleTueStart
        {
            get
            {
                return m_scheduleTueStart;
            }
            set
            {
                m_scheduleTueStart = value;
            }
        }

        short m_scheduleTueEnd;
        public short ScheduleTueEnd
        {
            get
            {
                return m_scheduleTueEnd;
            }
            set
            {
                m_scheduleTueEnd = value;
            }
        }

        bool m_scheduleTueWork;
        public bool ScheduleTueWork
        {
            get
            {
                return m_scheduleTueWork;
            }
            set
            {
                m_scheduleTueWork = value;
            }
        }

        short m_scheduleWedStart;
        public short ScheduleWedStart
        {
            get
            {
                return m_scheduleWedStart;
            }
            set
            {
                m_scheduleWedStart = value;
            }
        }

        short m_scheduleWedEnd;
        public short ScheduleWedEnd
        {
            get
            {
                return m_scheduleWedEnd;
            }
            set
            {
                m_scheduleWedEnd = value;
            }
        }

        bool m_scheduleWedWork;
        public bool ScheduleWedWork
        {
            get
            {
                return m_scheduleWedWork;
            }
            set
            {
                m_scheduleWedWork = value;
            }
        }

        short m_scheduleThuStart;
        public short ScheduleThuStart
        {
            get
            {
                return m_scheduleThuStart;
            }
            set
            {
                m_scheduleThuStart = value;
            }
        }

        short m_scheduleThuEnd;
        public short ScheduleThuEnd
        {
            get
            {
                return m_scheduleThuEnd;
            }
            set
            {
                m_scheduleThuEnd = value;
            }
        }

        bool m_scheduleThuWork;
        public bool ScheduleThuWork
        {
            get
            {
                return m_scheduleThuWork;
            }
            set
            {
                m_scheduleThuWork = value;
            }
        }

        short m_scheduleFriStart;
        public short ScheduleFriStart
        {
            get
            {
                return m_scheduleFriStart;
            }
            set
            {
                m_scheduleFriStart = value;
            }
        }

        short m_scheduleFriEnd;
        public short ScheduleFriEnd
        {
            get
            {
                return m_scheduleFriEnd;
            }
            set
            {
                m_scheduleFriEnd = value;
            }
        }

        bool m_scheduleFriWork;
        public bool ScheduleFriWork
        {
            get
            {
                return m_scheduleFriWork;
            }
            set
            {
                m_scheduleFriWork = value;
            }
        }

        short m_scheduleSatStart;
        public short ScheduleSatStart
        {
            get
            {
                return m_scheduleSatStart;
            }
            set
            {
                m_scheduleSatStart = value;
            }
        }

        short m_scheduleSatEnd;
        public short ScheduleSatEnd
        {
            get
            {
                return m_scheduleSatEnd;
            }
            set
            {
                m_scheduleSatEnd = value;
            }
        }

        bool m_scheduleSatWork;
        public bool ScheduleSatWork
        {
            get
            {
                return m_scheduleSatWork;
            }
            set
            {
                m_scheduleSatWork = value;
            }
        }

        /// <summary>
        /// StartWork, EndWork, SummerDateTime and WinterDateTime stay at DateTime.MinValue if Read
        /// returns before filling them.
        /// </summary>
        DateTime m_startWork;
        public DateTime StartWork
        {
            get
            {
                return m_startWork;
            }
            set
            {
                m_startWork = value;
            }
        }

        DateTime m_endWork;
        public DateTime EndWork
        {
            get
            {
                return m_endWork;
            }
            set
            {
                m_endWork = value;
            }
        }

        bool m_dstActive;
        public bool DSTActive
        {
            get
            {
                return m_dstActive;
            }
            set
            {
                m_dstActive = value;
            }
        }

        DateTime m_summerDateTime;
        public DateTime SummerDateTime
        {
            get
            {
                return m_summerDateTime;
            }
            set
            {
                m_summerDateTime = value;
            }
        }

        DateTime m_winterDateTime;
        public DateTime WinterDateTime
        {
            get
            {
                return m_winterDateTime;
            }
            set
            {
                m_winterDateTime = value;
            }
        }

        /// <summary>
        /// TimeZoneOffset and TimeInfoWorkMode are raw shorts, and no unit or range is applied to
        /// them here.
        /// </summary>
        short m_timeZoneOffset;
        public short TimeZoneOffset
        {
            get
            {
                return m_timeZoneOffset;
            }
            set
            {
                m_timeZoneOffset = value;
            }
        }

        short m_timeInfoWorkMode;
        public short TimeInfoWorkMode
        {
            get
            {
                return m_timeInfoWorkMode;
            }
            set
            {
                m_timeInfoWorkMode = value;
            }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base part of the record precedes the schedule fields, so this call must come
            // first.
            base.Read(reader, version);

            // On an early return nothing more is read, and the record keeps its defaults: 0,
            // false, null strings and DateTime.MinValue.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            // The method makes 32 reads in total. There are four leading values (PID, two strings,
            // CanDelete), then 21 day values, then seven date and time values. Adding or removing
            // one read shifts everything after it, including the 1.1 subclass's extra integer.
            PID = reader.ReadInteger();
            ScheduleName = reader.ReadString();
            Description = reader.ReadString();
            CanDelete = reader.ReadBoolean();
            // The day groups run Sunday, Monday, and so on to Saturday, each as start, end, work.
            // Swapping two days would load each day's values into the other's properties without
            // any error.
            ScheduleSunStart = reader.ReadShort();
            ScheduleSunEnd = reader.ReadShort();
            ScheduleSunWork = reader.ReadBoolean();
            ScheduleMonStart = reader.ReadShort();
            ScheduleMonEnd = reader.ReadShort();
            ScheduleMonWork = reader.ReadBoolean();
            ScheduleTueStart = reader.ReadShort();
            ScheduleTueEnd = reader.ReadShort();
            ScheduleTueWork = reader.ReadBoolean();
            ScheduleWedStart = reader.ReadShort();
            ScheduleWedEnd = reader.ReadShort();
            ScheduleWedWork = reader.ReadBoolean();
            ScheduleThuStart = reader.ReadShort();
            ScheduleThuEnd = reader.ReadShort();
            ScheduleThuWork = reader.ReadBoolean();
            ScheduleFriStart = reader.ReadShort();
            ScheduleFriEnd = reader.ReadShort();
            ScheduleFriWork = reader.ReadBoolean();
            ScheduleSatStart = reader.ReadShort();
            ScheduleSatEnd = reader.ReadShort();
            ScheduleSatWork = reader.ReadBoolean();
            // The DSTActive boolean sits between EndWork and SummerDateTime, so the four
            // ReadDateTime calls are not contiguous in the stream.
            StartWork = reader.ReadDateTime();
            EndWork = reader.ReadDateTime();
            DSTActive = reader.ReadBoolean();
            SummerDateTime = reader.ReadDateTime();
            WinterDateTime = reader.ReadDateTime();
            // These are the final two reads of the 1.0 layout, and the 1.1 subclass reads its
            // integer directly after them.
            TimeZoneOffset = reader.ReadShort();
            TimeInfoWorkMode = reader.ReadShort();
        }
    }
}
