/*
 * Gives task generators lazily resolved access to the electronic keys service, the accesses
 * service and a LockchartAccessesUtils. The backing fields are static, so the first get from any
 * generator instance fills them and every later instance of any derived generator reuses the same
 * objects.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.CKeyTasks;
using ElvoTor.Utils.LockchartAccesses;

namespace ElvoTor.Utils.Jobs.JobTaskGenerators
{
    public class JobTaskGeneratorBase
    {
        /// <summary>
        /// Static, so shared by every generator deriving from this class rather than held per
        /// instance.
        /// </summary>
        private static IElectronicKeysService m_ElectronicKeysService;
        private static IAccessesService m_AccessesService;
        private static LockchartAccessesUtils m_LockchartAccessesUtils;

        /// <summary>
        /// Constructor 
        /// </summary>
        public JobTaskGeneratorBase()
        {
        }

        /// <summary>
        /// Electronic keys service
        /// </summary>
        protected IElectronicKeysService ElectronicKeysService
        {
            get
            {
                // A null result from the locator is not cached, so the next get asks again.
                if (m_ElectronicKeysService == null)
                {
                    m_ElectronicKeysService = Utils.DependencyInjection.ServiceLocator.Current.GetService<IElectronicKeysService>();
                }
                return m_ElectronicKeysService;
            }
        }

        /// <summary>
        /// Accesses service
        /// </summary>
        protected IAccessesService AccessesService
        {
            get
            {
                if (m_AccessesService == null)
                {
                    m_AccessesService = Utils.DependencyInjection.ServiceLocator.Current.GetService<IAccessesService>();
                }
                return m_AccessesService;
            }
        }

        /// <summary>
        /// LockchartAccessesUtils
        /// </summary>
        protected LockchartAccessesUtils LockchartAccessesUtils
        {
            get
            {
                if (m_LockchartAccessesUtils == null)
                {
                    // Created directly with new rather than taken from the locator.
                    m_LockchartAccessesUtils = new LockchartAccessesUtils();
                }
                return m_LockchartAccessesUtils;
            }
        }
    }
}
