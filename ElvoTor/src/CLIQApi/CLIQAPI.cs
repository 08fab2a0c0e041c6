/*
 * Gathers the CLIQ API feature areas into one object that other code can pass around as ICLIQAPI.
 * The constructor resolves each area interface once from the global service locator and keeps it
 * in a property with a private setter. Later registrations therefore do not reach an existing
 * instance, unlike AACode, which looks up its language manager on every access. Every area service
 * has to be registered before a CLIQAPI is constructed, since all of them are fetched eagerly, and
 * there are seventeen lookups in all.
 */
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.CLIQApi {
    public class CLIQAPI : ICLIQAPI {
        public CLIQAPI() {
            // Adding a new area takes both an interface property and a matching GetService line
            // here; a property without its line stays null.
            Settings = ServiceLocator.Current.GetService<ICLIQAPISettings>();
            LocalPD = ServiceLocator.Current.GetService<ICLIQAPILocalPD>();
            Information = ServiceLocator.Current.GetService<ICLIQAPIInformation>();
            Authentication = ServiceLocator.Current.GetService<ICLIQAPIAuthentication>();
            ImportExport = ServiceLocator.Current.GetService<ICLIQAPIImportExport>();
            Software = ServiceLocator.Current.GetService<ICLIQAPISoftware>();
            Systems = ServiceLocator.Current.GetService<ICLIQAPISystems>();
            SystemKeys = ServiceLocator.Current.GetService<ICLIQAPISystemKeys>();
            Groups = ServiceLocator.Current.GetService<ICLIQAPIGroups>();
            Time = ServiceLocator.Current.GetService<ICLIQAPITime>();
            Accesses = ServiceLocator.Current.GetService<ICLIQAPIAccesses>();
            CKeyTasks = ServiceLocator.Current.GetService<ICLIQAPICKeyTasks>();
            DatabaseEncryption = ServiceLocator.Current.GetService<ICLIQAPIDatabaseEncryption>();
            AuditTrails = ServiceLocator.Current.GetService<ICLIQAPIAuditTrails>();
            DeviceOptions = ServiceLocator.Current.GetService<ICLIQAPIDeviceOptions>();
            FirmwareUpgrade = ServiceLocator.Current.GetService<ICLIQAPIFirmwareUpgrade>();
            RemotePD = ServiceLocator.Current.GetService<ICLIQAPIRemotePD>();
        }

        /// <summary>
        /// Only the constructor assigns these properties, so callers always see the instances
        /// captured at construction.
        /// </summary>
        public ICLIQAPISettings Settings { get; private set; }
        public ICLIQAPILocalPD LocalPD { get; private set; }
        public ICLIQAPIInformation Information { get; private set; }
        public ICLIQAPIAuthentication Authentication { get; private set; }
        public ICLIQAPIImportExport ImportExport { get; private set; }
        public ICLIQAPISystems Systems { get; private set; }
        public ICLIQAPISystemKeys SystemKeys { get; private set; }
        public ICLIQAPIGroups Groups { get; private set; }
        public ICLIQAPITime Time { get; private set; }
        public ICLIQAPIAccesses Accesses { get; private set; }
        public ICLIQAPICKeyTasks CKeyTasks { get; private set; }
        public ICLIQAPIDatabaseEncryption DatabaseEncryption { get; private set; }
        public ICLIQAPIAuditTrails AuditTrails { get; private set; }
        public ICLIQAPISoftware Software { get; private set; }
        public ICLIQAPIDeviceOptions DeviceOptions { get; private set; }
        public ICLIQAPIFirmwareUpgrade FirmwareUpgrade { get; private set; }
        public ICLIQAPIRemotePD RemotePD { get; private set; }
    }
}
