/*
 * Holds fixed caps on systems, keys per system, cylinders per system and advanced schedule slots
 * behind one shared instance. Remaining capacity is the cap minus the current count, taken from
 * KeyAccounter for keys and from the ICylindersService registered in ServiceLocator for cylinders;
 * the CanCreate checks compare a requested amount with that remainder.
 */
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Keys;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Utils.Limits
{
    public class ApplicationLimits
    {
        private const int _maxNumberOfSystemsInDB = 9999999;
        private static readonly ApplicationLimits _instance = new ApplicationLimits();

        private const int _MaxNumberOfKeysPerSystem = 10000;
        private const int _maxNumberOfCylindersPerSystem = 10000;

        private const int _maxSlotsPerAdvancedSchedule = 32;


        public static ApplicationLimits Current
        {
            get
            {
                return _instance;
            }
        }

        public int MaxNumberOfSystemsInDB
        {
            get { return _maxNumberOfSystemsInDB; }
        }
        public int MaxNumberOfKeysPerSystem
        {
            get { return _MaxNumberOfKeysPerSystem; }
        }
        public int MaxNumberOfCylindersPerSystem
        {
            get { return _maxNumberOfCylindersPerSystem; }
        }

        /// <summary>
        /// The result goes negative if a system already holds more keys than the cap, and then any
        /// positive request is refused.
        /// </summary>
        public int HowManyMechanicalKeysCanBeCreated(int idSystem)
        {
            var keyAccounter = new KeyAccounter();
            var NumberMechanicalKeysInSystem = keyAccounter.AccountRealKeys(idSystem);
            return _MaxNumberOfKeysPerSystem - NumberMechanicalKeysInSystem;
        }
        /// <summary>
        /// ICylindersService must already be registered, or GetService returns null and the count
        /// call throws. Example: 9,990 cylinders leave 10, so CanCreateAmmountOfCylinders allows 10
        /// but not 11.
        /// </summary>
        public int HowManyCylindersCanBeCreated(int idSystem)
        {
            var cylinderServices = ServiceLocator.Current.GetService<ICylindersService>();
            var nCylinders = cylinderServices.CountCylinders(idSystem);
            return _maxNumberOfCylindersPerSystem - nCylinders;
        }

        public bool CanCreateAmmountOfMechanicalKeys(int idSystem,int numMechanicalKeysToCreate)
        {
            return HowManyMechanicalKeysCanBeCreated(idSystem) >= numMechanicalKeysToCreate;
        }

        public bool CanCreateAmmountOfCylinders(int idSystem, int numCylindersToCreate)
        {
            return HowManyCylindersCanBeCreated(idSystem) >= numCylindersToCreate;
        }

        /// <summary>
        /// A schedule may hold at most 32 slots: with 31, one more is allowed; with 32, it is
        /// refused.
        /// </summary>
        public bool CanCreateKeyAdvancedScheduleSlot(KeyAdvancedSchedule advancedScheduleData)
        {
            if (advancedScheduleData.Slots.Count >= _maxSlotsPerAdvancedSchedule)
            {
                return false;
            }
            return true;
        }
    }
}
