/*
 * Copies the MKS information from imported XML data into the system record. Save builds a new
 * system record and has the systems service create it. Update changes the program's current system
 * in place and has the service update it. Both methods set the progress bar value to 0 at the
 * start and 1 at the end, store the system and its ID in the adapter context for later import
 * steps, and write a business log entry.
 */
using System;

namespace ElvoTor.FileFormats.XML.Adapters
{
    /// <summary>
    /// Adapter that allows to load an MKS Info from system data into the db or into a object
    /// </summary>
    public class XMLMKSInfoAdapter : Base.XMLAdapterBase
    {
        #region Constructors

        /// <summary>
        /// Initializes an instance of the class <see cref="XMLMKSInfoAdapter"/>
        /// </summary>
        /// <param name="context">Context</param>
        public XMLMKSInfoAdapter(ElvoTor.FileFormats.XML.AdapterUtils.XMLAdapterContext context)
            : base(context)
        {
        }

        #endregion

        /// <summary>
        /// Saves an MKS Info to the db
        /// </summary>
        public void Save()
        {
            // The progress value rises from 0 to 1 only after every step succeeds, so an exception
            // leaves the bar at 0.
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveXML, 0, 1, 0);
            ElvoTor.DataModel.SystemData systemData = new ElvoTor.DataModel.SystemData();
            // MKSName and DisplayName are trimmed and cut to the data model's column sizes, and a
            // null name is stored as an empty string.
            systemData.SystemNumber = this.GetString(this.AdapterContext.Data.MKSInfo.MKSName, ElvoTor.DataModel.Sizes.DataModelSizes.System.SystemNumber);
            systemData.Project = this.GetString(this.AdapterContext.Data.MKSInfo.DisplayName, ElvoTor.DataModel.Sizes.DataModelSizes.System.Project);
            // Version and BrandingCode are copied as they are, without any size limit.
            systemData.Version = this.AdapterContext.Data.ExportVersion;
            systemData.EncryptionMode = GetSystemEncryptionMode();
            systemData.BrandingCode = this.AdapterContext.Data.MKSInfo.BrandingCode;

            // The object returned by CreateSystem replaces the local one, so the ID stored in the
            // context is the one the service assigned.
            systemData = Utils.DependencyInjection.ServiceLocator.Current.GetService<Services.Interfaces.ISystemsService>().CreateSystem(systemData);

            // Later adapters read IDSystem, SystemSavingStarted and SystemData from the shared
            // context.
            this.AdapterContext.IDSystem = systemData.ID;

            this.AdapterContext.SystemSavingStarted = true;
            this.AdapterContext.SystemData = systemData;

            Managers.Logs.Interfaces.ILogManager logManager = Utils.DependencyInjection.ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>();
            logManager.LogBusiness(new Managers.Logs.LogBusinessMessages.SGUFI.LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), systemData.SystemNumber, "Info about the MKS of the imported system", Managers.Logs.Types.LogBusinessEntityType.SystemAdministration, null, Managers.Logs.Types.LogBusinessAction.Import));
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveXML, 0, 1, 1);
        }

        /// <summary>
        /// Updates an MKS Info to the db
        /// </summary>
        public void Update()
        {
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateXML, 0, 1, 0);
            // The current system object is changed directly, so the new values are visible through
            // the program context even before UpdateSystem runs.
            ElvoTor.DataModel.SystemData systemData = Context.ProgramContext.Current.System.CurrentSystem;
            // Project is filled from DisplayName only when it is null or blank, so a Project that
            // already has text is kept. SystemNumber and EncryptionMode are never changed by an
            // update.
            if (this.IsEmptyField(systemData.Project))
            {
                systemData.Project = this.GetString(this.AdapterContext.Data.MKSInfo.DisplayName, ElvoTor.DataModel.Sizes.DataModelSizes.System.Project);
            }
            systemData.Version = this.AdapterContext.Data.ExportVersion;
            systemData.BrandingCode = this.AdapterContext.Data.MKSInfo.BrandingCode;

            Utils.DependencyInjection.ServiceLocator.Current.GetService<Services.Interfaces.ISystemsService>().UpdateSystem(systemData);

            this.AdapterContext.IDSystem = systemData.ID;

            this.AdapterContext.SystemSavingStarted = true;
            this.AdapterContext.SystemData = systemData;

            Managers.Logs.Interfaces.ILogManager logManager = Utils.DependencyInjection.ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>();
            logManager.LogBusiness(new Managers.Logs.LogBusinessMessages.SGUFI.LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), systemData.SystemNumber, "Update- Info about the MKS of the imported system", Managers.Logs.Types.LogBusinessEntityType.SystemAdministration, null, Managers.Logs.Types.LogBusinessAction.UpdateExtension));
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateXML, 0, 1, 1);
        }

        #region Private Methods

        /// <summary>
        /// Chooses AES when the imported MKS info has AESEnabled set, and DES in every other case.
        /// </summary>
        private ElvoTor.Types.Systems.SystemEncryptionMode GetSystemEncryptionMode()
        {
            if (this.AdapterContext.Data.MKSInfo.AESEnabled)
            {
                return ElvoTor.Types.Systems.SystemEncryptionMode.AES;
            }
            return ElvoTor.Types.Systems.SystemEncryptionMode.DES;
        }

        #endregion Private Methods
    }
}
