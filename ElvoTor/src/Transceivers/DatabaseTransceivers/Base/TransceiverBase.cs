/*
 * Gives derived database transceivers an IDatabaseManager. It is fetched from
 * ServiceLocator.Current the first time DatabaseManager is read, then cached in a private field
 * for later calls.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Transceivers.DatabaseTransceivers.Base
{
    public class TransceiverBase
    {
        protected IDatabaseManager DatabaseManager
        {
            get
            {
                if (databaseManager == null)
                {
                    databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
                }
                return databaseManager;
            }
        }

        private IDatabaseManager databaseManager;
    }
}
