/*
 * Loads a system's ID counters from a database row into a SystemCounters object.
 * GenerateFieldIndexes maps IDSystem and fifteen next-value columns to ordinals once. Read then
 * copies each of them as an integer from the row that rows currently exposes. Read has no -1
 * checks, so all sixteen ordinals need to have been resolved before it is called.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class SystemCountersFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// IDSystem doubles as the marker that IsInitialized checks. Every ordinal stays -1 until
        /// GenerateFieldIndexes runs.
        /// </summary>
        public int IDSystem = -1;
        
        /// <summary>
        /// Each Next field holds a column ordinal, not a counter value. The counter itself exists
        /// only in the SystemCounters object that Read returns.
        /// </summary>
        public int NextIDKeyLine = -1;
        public int NextIDMechanicalKey = -1;
        public int NextIDCylinderGroup = -1;
        
        public int NextIDCylinder = -1;
        public int NextIDHandOut = -1;
        
        public int NextIDHandIn = -1;
        public int NextCylinderAccessesIndex = -1;
        
        public int NextIDJob = -1;
        public int NextIDPerson = -1;
        
        public int NextIDUser = -1;
        public int NextIDScheduleTemplate = -1;
        
        public int NextIDRemotePD = -1;
        public int NextIDCylinderFirmwareUpgradeSession = -1;
        public int NextIDElectronicKey = -1;
        public int NextIDCKey = -1;
        /// <summary>
        /// Only IDSystem is tested, so this says nothing about whether the fifteen counter ordinals
        /// were set.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return IDSystem != -1;
            }
        }

        /// <summary>
        /// Overwrites all sixteen ordinals on each call. Calling it again with a different result
        /// set points later Read calls at that set's columns.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex(EConstants.CN_ID_SYSTEM);

            NextIDKeyLine = rows.GetFieldIndex(EConstants.CN_NEXT_ID_KEY_LINE);
            NextIDMechanicalKey = rows.GetFieldIndex(EConstants.CN_NEXT_ID_MECHANICAL_KEY);
            NextIDCylinderGroup = rows.GetFieldIndex(EConstants.CN_NEXT_ID_CYLINDER_GROUP);

            NextIDCylinder = rows.GetFieldIndex(EConstants.CN_NEXT_ID_CYLINDER);
            NextIDHandOut = rows.GetFieldIndex(EConstants.CN_NEXT_ID_HAND_OUT);

            NextIDHandIn = rows.GetFieldIndex(EConstants.CN_NEXT_ID_HAND_IN);
            NextCylinderAccessesIndex = rows.GetFieldIndex(EConstants.CN_NEXT_CYLINDER_ACCESSES_INDEX);

            NextIDJob = rows.GetFieldIndex(EConstants.CN_NEXT_ID_JOB);
            NextIDPerson = rows.GetFieldIndex(EConstants.CN_NEXT_ID_PERSON);

            NextIDUser = rows.GetFieldIndex(EConstants.CN_NEXT_ID_USER);
            NextIDScheduleTemplate = rows.GetFieldIndex(EConstants.CN_NEXT_ID_SCHEDULE_TEMPLATE);

            NextIDRemotePD = rows.GetFieldIndex(EConstants.CN_NEXT_ID_REMOTE_PD);
            NextIDCylinderFirmwareUpgradeSession = rows.GetFieldIndex(EConstants.CN_NEXT_ID_IDCYLINDERFIRMWAREUPGRADESESSION);
            NextIDElectronicKey = rows.GetFieldIndex(EConstants.CN_NEXT_ID_ELECTRONIC_KEY);
            NextIDCKey = rows.GetFieldIndex(EConstants.CN_NEXT_ID_CKEY);
        }

        public SystemCounters Read(IDatabaseRows rows)
        {
            // Disposed when Read returns, so the whole object initializer below runs inside its
            // scope.
            using var ignorer = new ValidationsIgnorer();

            // Each integer lands in the property of the same name; for example, the value at
            // ordinal NextIDPerson becomes SystemCounters.NextIDPerson.
            return new SystemCounters
            {
                IDSystem = rows.GetInteger(IDSystem),
                NextIDKeyLine = rows.GetInteger(NextIDKeyLine),
                NextIDMechanicalKey = rows.GetInteger(NextIDMechanicalKey),
                NextIDCylinderGroup = rows.GetInteger(NextIDCylinderGroup),
                NextIDCylinder = rows.GetInteger(NextIDCylinder),
                NextIDHandOut = rows.GetInteger(NextIDHandOut),
                NextIDHandIn = rows.GetInteger(NextIDHandIn),
                NextCylinderAccessesIndex = rows.GetInteger(NextCylinderAccessesIndex),
                NextIDJob = rows.GetInteger(NextIDJob),
                NextIDPerson = rows.GetInteger(NextIDPerson),
                NextIDUser = rows.GetInteger(NextIDUser),
                NextIDScheduleTemplate = rows.GetInteger(NextIDScheduleTemplate),
                NextIDRemotePD = rows.GetInteger(NextIDRemotePD),
                NextIDCylinderFirmwareUpgradeSession = rows.GetInteger(NextIDCylinderFirmwareUpgradeSession),
                NextIDElectronicKey = rows.GetInteger(NextIDElectronicKey),
                NextIDCKey = rows.GetInteger(NextIDCKey)
            };
        }
    }
}
