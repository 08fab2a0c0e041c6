using System;

using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Systems;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using System.Linq;
using ElvoTor.Parameters.General;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Logs.Interfaces;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    
    /// <summary>
    /// Class used to convert systems between SGUFI file formats and A2Manager.
    /// </summary>
    public class SGUFIA2BSystemAdapter : SGUFIA2BAdapterBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor used when importing a system.
        /// </summary>
        /// <param name="context">Context.</param>
        public SGUFIA2BSystemAdapter(SGUFIAdapterContext context)
            : base(context)
        {
            // Base.
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Saves converted data to the database.
        /// </summary>
        public void Save()
        {
            // Starts work.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 0); 

            // Initialize the SystemData to be created.
            var SystemData = new SystemData();
            
            // Fills the data model from the importing file.
            SystemData.SystemNumber = GetString(AdapterContext.ImportedData.System.SystemNr, DataModelSizes.System.SystemNumber);
            SystemData.Project = GetString(AdapterContext.ImportedData.System.Project, DataModelSizes.System.Project);
            SystemData.Version = AdapterContext.SystemVersion;
            SystemData.Notes = GetString(AdapterContext.ImportedData.System.SystemNotes);
            SystemData.CustomerName = GetString(AdapterContext.ImportedData.System.CustomerName, DataModelSizes.System.CustomerName);
            SystemData.CustomerAddress = GetCustomerAddress();
            SystemData.CustomerCity = GetString(AdapterContext.ImportedData.System.SystemCity, DataModelSizes.System.CustomerCity);
            SystemData.CustomerZipCode = GetString(AdapterContext.ImportedData.System.SystemZipCode, DataModelSizes.System.CustomerZipCode);
            SystemData.CustomerCountry = GetString(AdapterContext.ImportedData.System.SystemCountry, DataModelSizes.System.CustomerCountry);
            SystemData.CustomerPhone = "";
            SystemData.CustomerEmail = "";
            // Only the value 2 maps to AES; every other number, including 0 or anything unknown,
            // falls back to DES.
            SystemData.EncryptionMode = ConvertEncryptionModeNumberFromELS(AdapterContext.ImportedData.SystemCLIQInfo.DatabaseEncryption);
            SystemData.Type = GetSystemType(AdapterContext.ImportedData);

            // Creates the new system and adds it to the database.
            SystemData = ServiceLocator.Current.GetService<ISystemsService>().CreateSystem(SystemData);

            // Sets the unique ID of the new system as the system where elements imported from now will belong.
            AdapterContext.IDSystem = SystemData.ID;

            // Sets the flag to tell that the current system has being saved.
            AdapterContext.SystemSavingStarted = true;

            // Log the importing of the system.
            var logManager = ServiceLocator.Current.GetService<ILogManager>();
            // The message template fills both placeholders with the same value, the system number,
            // because only that one argument is passed.
            logManager.LogBusiness(new LogBusinessSGUFIMigrateMessage(logManager.GetCurrentUserInformation(), SystemData.SystemNumber, LanguageManager[5118]/*Migrate {0}: System {0}"*/, LogBusinessEntityType.SystemAdministration, null));

            // Progress.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 1); 
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Builds the customer address from the two address lines of the imported system, treating
        /// null as empty and trimming trailing spaces before deciding how to join them.
        /// </summary>
        private string GetCustomerAddress()
        {
            // Fills the customer address as concatenation of S.SystemAddress1 + S.SystemAddress2.
            var systemAddress1 = AdapterContext.ImportedData.System.SystemAddress1;
            var systemAddress2 = AdapterContext.ImportedData.System.SystemAddress2;
            // Nulls become empty strings so TrimEnd and the emptiness checks below cannot throw.
            if (systemAddress1 == null) 
                systemAddress1 = "";
            if (systemAddress2 == null)
                systemAddress2 = "";
            // Only trailing whitespace is removed; a line made only of spaces counts as empty
            // after this, so it is neither joined nor padded.
            systemAddress1 = systemAddress1.TrimEnd();
            systemAddress2 = systemAddress2.TrimEnd();

            // With both lines empty the result is an empty string rather than a lone separator
            // space.
            if (string.IsNullOrEmpty(systemAddress1) && string.IsNullOrEmpty(systemAddress2))
                return "";
            else if (!string.IsNullOrEmpty(systemAddress1) && string.IsNullOrEmpty(systemAddress2))
            {
                return GetString(systemAddress1, DataModelSizes.System.CustomerAddress);
            }
            else if (string.IsNullOrEmpty(systemAddress1) && !string.IsNullOrEmpty(systemAddress2))
            {
                return GetString(systemAddress2, DataModelSizes.System.CustomerAddress);
            }
            else if (!string.IsNullOrEmpty(systemAddress1) && !string.IsNullOrEmpty(systemAddress2))
            {
                // The lines are joined with one space and cut to the CustomerAddress size as a
                // whole, so the second line is the part lost when the total is too long.
                return GetString(systemAddress1 + " " + systemAddress2, DataModelSizes.System.CustomerAddress);
            }
            else
                return "";
        }

        /// <summary>
        /// Converts the numeric database encryption flag from the export into the system encryption
        /// mode.
        /// </summary>
        private SystemEncryptionMode ConvertEncryptionModeNumberFromELS(short encryptionModeNumber)
        {
            return encryptionModeNumber == 2 ? SystemEncryptionMode.AES : SystemEncryptionMode.DES;
        }

        /// <summary>
        /// A remote flag in the CLIQ info makes the system Remote; otherwise it is Normal.
        /// </summary>
        private SystemType GetSystemType(SGUFIEngine.DataModel.SGUFIImportedData ImportedData)
        {
            return ImportedData.SystemCLIQInfo.RemoteSystem ? SystemType.Remote : SystemType.Normal;
        }

        #endregion
    }
}
