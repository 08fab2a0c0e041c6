/*
 * Stores integer counters for one system: IDSystem, plus the next ID or index to use for key
 * lines, mechanical and electronic keys, cylinders, cylinder groups, hand-outs, hand-ins, jobs,
 * persons, users, schedule templates, firmware upgrade sessions and the other Next properties.
 * Each property is a plain get/set over a private field. The class neither increments nor
 * validates, so negative values are stored as given and the caller advances each counter itself.
 * Unlike Counters, none of these setters calls Changed, so no change notification comes from this
 * class.
 */
using ElvoTor.Utils.Base;

namespace ElvoTor.DataModel
{
    public class SystemCounters : PropertyChangedNotifier
    {
        public SystemCounters()
            : base()
        {

        }

        /// <summary>
        /// Setting the same value returns before the assignment. Since no notification follows,
        /// that changes nothing observable, but it keeps the same shape as the Counters setters.
        /// </summary>
        public int IDSystem
        {
            get { return miIDSystem; }
            set
            {
                if (value == miIDSystem)
                    return;
                miIDSystem = value;
            }
        }

        /// <summary>
        /// Each Next value is the number to use next. Reading it does not reserve it, so two reads
        /// made before a write-back both return the same value.
        /// </summary>
        public int NextIDKeyLine
        {
            get { return mNextIDKeyLine; }
            set
            {
                if (value == mNextIDKeyLine)
                    return;
                mNextIDKeyLine = value;
            }
        }

        public int NextIDMechanicalKey
        {
            get { return mNextIDMechanicalKey; }
            set
            {
                if (value == mNextIDMechanicalKey)
                    return;
                mNextIDMechanicalKey = value;
            }
        }


        public int NextIDCylinderGroup
        {
            get { return mNextIDCylinderGroup; }
            set
            {
                if (value == mNextIDCylinderGroup)
                    return;
                mNextIDCylinderGroup = value;
            }
        }


        public int NextIDCylinder
        {
            get { return mNextIDCylinder; }
            set
            {
                if (value == mNextIDCylinder)
                    return;
                mNextIDCylinder = value;
            }
        }


        public int NextIDElectronicKey
        {
            get { return mNextIDElectronicKey; }
            set
            {
                if (value == mNextIDElectronicKey)
                    return;
                mNextIDElectronicKey = value;
            }
        }

        public int NextIDCKey
        {
            get { return mNextIDCKey; }
            set
            {
                if (value == mNextIDCKey)
                    return;
                mNextIDCKey = value;
            }
        }

        public int NextIDHandOut
        {
            get { return mNextIDHandOut; }
            set
            {
                if (value == mNextIDHandOut)
                    return;
                mNextIDHandOut = value;
            }
        }

        public int NextIDHandIn
        {
            get { return mNextIDHandIn; }
            set
            {
                if (value == mNextIDHandIn)
                    return;
                mNextIDHandIn = value;
            }
        }


        /// <summary>
        /// This counter is named as an index rather than an ID, but it is stored as a plain int
        /// with the same range and behaviour as the others.
        /// </summary>
        public int NextCylinderAccessesIndex
        {
            get { return muiNextCylinderAccessesIndex; }
            set
            {
                if (value == muiNextCylinderAccessesIndex)
                    return;
                muiNextCylinderAccessesIndex = value;
            }
        }

        public int NextIDJob
        {
            get { return mNextIDJob; }
            set
            {
                if (value == mNextIDJob)
                    return;
                mNextIDJob = value;
            }
        }

        public int NextIDPerson
        {
            get { return mNextIDPerson; }
            set
            {
                if (value == mNextIDPerson)
                    return;
                mNextIDPerson = value;
            }
        }

        public int NextIDUser
        {
            get { return mNextIDUser; }
            set
            {
                if (value == mNextIDUser)
                    return;
                mNextIDUser = value;
            }
        }

        public int NextIDScheduleTemplate
        {
            get { return mNextIDScheduleTemplate; }
            set
            {
                if (value == mNextIDScheduleTemplate)
                    return;
                mNextIDScheduleTemplate = value;
            }
        }

        public int NextIDRemotePD
        {
            get { return mNextIDRemotePD; }
            set
            {
                if (value == mNextIDRemotePD)
                    return;
                mNextIDRemotePD = value;
            }
        }

        /// <summary>
        /// Like every setter in this class, it assigns without range checks. A negative value
        /// produced by the caller's own arithmetic, such as int.MaxValue + 1 wrapping in unchecked
        /// code, is stored unchanged.
        /// </summary>
        public int NextIDCylinderFirmwareUpgradeSession
        {
            get { return mNextIDCylinderFirmwareUpgradeSession; }
            set
            {
                if (value == mNextIDCylinderFirmwareUpgradeSession)
                    return;
                mNextIDCylinderFirmwareUpgradeSession = value;
            }
        }

        /// <summary>
        /// Backing fields default to 0 until a setter runs, so a fresh instance reports 0 for
        /// IDSystem and for every next ID and index.
        /// </summary>
        private int miIDSystem ;
        private int mNextIDKeyLine;
        private int mNextIDMechanicalKey;
        private int mNextIDCylinderGroup;
        private int mNextIDCylinder;
        private int mNextIDElectronicKey;
        private int mNextIDCKey;
        private int mNextIDHandOut;
        private int mNextIDHandIn;
        private int muiNextCylinderAccessesIndex;
        private int mNextIDJob;
        private int mNextIDPerson;
        private int mNextIDUser;
        private int mNextIDScheduleTemplate;
        private int mNextIDRemotePD;
        private int mNextIDCylinderFirmwareUpgradeSession;


    }
}
