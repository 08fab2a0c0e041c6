/*
 * Base for API parts that lazily fetches the log manager and the transceiver from the global
 * service locator on first use and caches each one per instance.
 */
namespace ElvoTor.CLIQApi.Parts.Base
{
    using ElvoTor.Managers.Logs.Interfaces;
    using ElvoTor.Transceivers.Interfaces;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// CLIQ API Base class definition
    /// </summary>
    public class CLIQAPIBase
    {
        #region Private Attributes

        private ICLIQAPITransceiver m_iTransceiver;
        private ILogManager m_iLogManager;

        #endregion

        #region Constructors

        public CLIQAPIBase()
        { }

        #endregion

        #region Properties

        protected ILogManager LogManager
        {
            get
            {
                // While the locator returns null, the field stays null and the lookup is repeated
                // on every access.
                if (m_iLogManager == null)
                {
                    m_iLogManager = ServiceLocator.Current.GetService<ILogManager>();
                }

                return m_iLogManager;
            }
        }

        protected ICLIQAPITransceiver Transceiver
        {
            get
            {
                // Resolved on first access rather than in the constructor, so the transceiver need
                // only be registered before a part first uses it.
                if (m_iTransceiver == null)
                {
                    m_iTransceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();
                }

                return m_iTransceiver;
            }
        }

        #endregion
    }
}
