/*
 * Writes the imported system header into the application's system store, either as a new system
 * (Save) or merged into the currently open one (Update). Both paths build field values from
 * AdapterContext.ImportedData using the base-class trimming and truncation helpers, then call
 * ISystemsService. Afterwards they store the system ID in the context and set SystemSavingStarted.
 * Each path logs a business message and moves a one-step progress bar from 0 to 1, and if anything
 * throws in between, the bar stays at 0.
 */
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Systems;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.FileFormats.ELS.Adapters
{
    public class SGUFIELSSystemAdapter : SGUFIELSAdapterBase
    {
        public SGUFIELSSystemAdapter(SGUFIAdapterContext context) : base(context)
        {
        }

        /// <summary>
        /// Every text field sized by DataModelSizes is trimmed at the end and cut to that size.
        /// SystemNotes is taken whole, with null mapped to "".
        /// </summary>
        public void Save()
        {
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveELS, 0, 1, 0);
            ElvoTor.DataModel.SystemData system = new ElvoTor.DataModel.SystemData();
            system.SystemNumber = base.GetString(AdapterContext.ImportedData.System.SystemNr, ElvoTor.DataModel.Sizes.DataModelSizes.System.SystemNumber);
            system.Project = base.GetString(AdapterContext.ImportedData.System.Project, ElvoTor.DataModel.Sizes.DataModelSizes.System.Project);
            system.Version = AdapterContext.SystemVersion;
            system.Notes = base.GetString(AdapterContext.ImportedData.System.SystemNotes);
            system.CustomerName = base.GetString(AdapterContext.ImportedData.System.CustomerName, ElvoTor.DataModel.Sizes.DataModelSizes.System.CustomerName);
            system.CustomerAddress = GetCustomerAddress();
            system.CustomerCity = base.GetString(AdapterContext.ImportedData.System.SystemCity, ElvoTor.DataModel.Sizes.DataModelSizes.System.CustomerCity);
            system.CustomerZipCode = base.GetString(AdapterContext.ImportedData.System.SystemZipCode, ElvoTor.DataModel.Sizes.DataModelSizes.System.CustomerZipCode);
            system.CustomerCountry = base.GetString(AdapterContext.ImportedData.System.SystemCountry, ElvoTor.DataModel.Sizes.DataModelSizes.System.CustomerCountry);
            // Phone and email are always set to empty strings here and are not taken from the
            // imported data.
            system.CustomerPhone = "";
            system.CustomerEmail = "";
            system.EncryptionMode = GetEncryptionMode(AdapterContext.ImportedData.SystemCLIQInfo.DatabaseEncryption);
            system.Type = GetSystemlType(AdapterContext.ImportedData);
            // The instance returned by CreateSystem replaces the local one, so the ID stored in
            // the context and the number logged below come from that returned instance.
            system = ServiceLocator.Current.GetService<ISystemsService>().CreateSystem(system);
            // The context keeps the new ID and records that saving has begun, for any code sharing
            // the same context.
            AdapterContext.IDSystem = system.ID;
            AdapterContext.SystemSavingStarted = true;
            var logManager = ServiceLocator.Current.GetService<ILogManager>();
            logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), system.SystemNumber, "", LogBusinessEntityType.SystemAdministration, null, LogBusinessAction.Import));
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveELS, 0, 1, 1);
        }

        /// <summary>
        /// This works on the program's current system rather than a new one. A text field is filled
        /// from the import only when it is null, empty or whitespace, so existing user values are
        /// kept. For example, a blank CustomerCity gets the imported city, while a non-blank one
        /// stays as is. SystemNumber and EncryptionMode are never touched.
        /// </summary>
        public void Update()
        {
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateELS, 0, 1, 0);
            ElvoTor.DataModel.SystemData system = Context.ProgramContext.Current.System.CurrentSystem;
            if (IsEmptyField(system.Project))
            {
                system.Project = base.GetString(AdapterContext.ImportedData.System.Project, ElvoTor.DataModel.Sizes.DataModelSizes.System.Project);
            }
            // Unlike the guarded fields, Version here and Type below are always overwritten with
            // the imported values.
            system.Version = AdapterContext.SystemVersion;
            if (IsEmptyField(system.Notes))
            {
                system.Notes = base.GetString(AdapterContext.ImportedData.System.SystemNotes);
            }
            if (IsEmptyField(system.CustomerName))
            {
                system.CustomerName = base.GetString(AdapterContext.ImportedData.System.CustomerName, ElvoTor.DataModel.Sizes.DataModelSizes.System.CustomerName);
            }
            if (IsEmptyField(system.CustomerAddress))
            {
                system.CustomerAddress = GetCustomerAddress();
            }
            if (IsEmptyField(system.CustomerCity))
            {
                system.CustomerCity = base.GetString(AdapterContext.ImportedData.System.SystemCity, ElvoTor.DataModel.Sizes.DataModelSizes.System.CustomerCity);
            }
            if (IsEmptyField(system.CustomerZipCode))
            {
                system.CustomerZipCode = base.GetString(AdapterContext.ImportedData.System.SystemZipCode, ElvoTor.DataModel.Sizes.DataModelSizes.System.CustomerZipCode);
            }
            if (IsEmptyField(system.CustomerCountry))
            {
                system.CustomerCountry = base.GetString(AdapterContext.ImportedData.System.SystemCountry, ElvoTor.DataModel.Sizes.DataModelSizes.System.CustomerCountry);
            }
            system.Type = GetSystemlType(AdapterContext.ImportedData);
            // The return value of UpdateSystem is not read; the ID written to the context is the
            // one already on the current system.
            ServiceLocator.Current.GetService<ISystemsService>().UpdateSystem(system);
            AdapterContext.IDSystem = system.ID;
            AdapterContext.SystemSavingStarted = true;
            var logManager = ServiceLocator.Current.GetService<ILogManager>();
            // This logs with the UpdateExtension action, so updates can be told apart from the
            // Import action logged by Save.
            logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), system.SystemNumber, "", LogBusinessEntityType.SystemAdministration, null, LogBusinessAction.UpdateExtension));
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateELS, 0, 1, 1);
        }

        /// <summary>
        /// Both address lines have nulls mapped to "" and trailing whitespace trimmed, so a line
        /// made only of spaces counts as absent. Leading whitespace is kept.
        /// </summary>
        private string GetCustomerAddress()
        {
            string address1 = AdapterContext.ImportedData.System.SystemAddress1;
            string address2 = AdapterContext.ImportedData.System.SystemAddress2;
            address1 = address1 ?? "";
            address2 = address2 ?? "";
            address1 = address1.TrimEnd();
            address2 = address2.TrimEnd();
            int addressMaxlength = ElvoTor.DataModel.Sizes.DataModelSizes.System.CustomerAddress;
            // There is no an address1 ans address2 set
            if (string.IsNullOrEmpty(address1) && string.IsNullOrEmpty(address2))
            {
                return "";
            }

            // There is an address1 and there is no an address2
            if (!string.IsNullOrEmpty(address1) && string.IsNullOrEmpty(address2))
            {
                return base.GetString(address1, ElvoTor.DataModel.Sizes.DataModelSizes.System.CustomerAddress);
            }

            // There is no an address1 and there is an address2
            if (string.IsNullOrEmpty(address1) && !string.IsNullOrEmpty(address2))
            {
                return base.GetString(address2, ElvoTor.DataModel.Sizes.DataModelSizes.System.CustomerAddress);
            }

            // there are an address1 and an address2
            if (!string.IsNullOrEmpty(address1) && !string.IsNullOrEmpty(address2))
            {
                // Truncation happens after joining. For example, "Main St" and "Floor 2" become
                // "Main St, Floor 2", and if that exceeds CustomerAddress the end of the second
                // line is cut off, possibly leaving a trailing ", ".
                return base.GetString(address1 + ", " + address2, ElvoTor.DataModel.Sizes.DataModelSizes.System.CustomerAddress);
            }

            return "";
        }

        /// <summary>
        /// Only the value 2 selects AES; every other value, including 0, falls back to DES.
        /// </summary>
        private SystemEncryptionMode GetEncryptionMode(short encryption)
        {
            if (encryption == 0x2)
            {
                return SystemEncryptionMode.AES;
            }
            return SystemEncryptionMode.DES;
        }

        /// <summary>
        /// The mode depends only on the RemoteSystem flag: true gives Remote and false gives
        /// Normal.
        /// </summary>
        private SystemType GetSystemlType(SGUFIImportedData importedData)
        {
            if (importedData.SystemCLIQInfo.RemoteSystem)
            {
                return SystemType.Remote;
            }
            return SystemType.Normal;
        }
    }
}
