/*
 * Offers to overwrite the configured company details with those from an imported A2B file, and
 * reports progress on the SaveA2B task. Save skips the replacement unless the database holds at
 * most one system and the import has at least one company field or a logo. It also skips unless
 * the user answers Yes. It then writes each text field through GetString with its DataModelSizes
 * limit, clears Province and decides the logo separately. It persists the edited Configuration
 * object through the configuration service. The progress bar is set to complete in a finally
 * block, so it reaches 1 of 1 on every exit path, including the early returns.
 */
using ElvoTor.Properties;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Managers;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Transactions;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.MessageDialogs.Types;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    public class SGUFIA2BCompanyDataAdapter : SGUFIA2BAdapterBase
    {

        #region Constructor

        public SGUFIA2BCompanyDataAdapter(SGUFIAdapterContext context) : base(context)
        {
        }

        #endregion Constructor

        #region Public methods

        public void Save()
        {
            try
            {
                // Marks the task as 0 of 1 before any check, so the finally block always has a
                // matching start.
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 0);

                // Check is this is a restore or import.
                if (ServiceLocator.Current.GetService<ISystemsService>().CountSystemsInDatabase() > 1)
                { 
                    // For now, only allow company data to be replaced if there is one and only one system in the database.
                    return;
                }

                // The import is looked at only after the system count passes, so a multi-system
                // database never reads the imported company fields.
                if (!DoesImportedDateContainAnyCompanyDataOrDefaultData())
                {
                    // Nothing to import
                    return;
                }

                // Only an explicit Yes continues, and any other result leaves the stored company
                // data unchanged.
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[StringID.CompanyData_ReplaceQuestion]) != MessageDialogButtonType.Yes)
                {
                    return;
                }

                IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();

                // Each assignment edits the live Configuration instance in place, and nothing is
                // persisted until UpdateConfiguration runs.
                configurationService.Configuration.CompanyData.Name = GetString(AdapterContext.ImportedData.Company.Name, DataModelSizes.CompanyData.Name);
                configurationService.Configuration.CompanyData.Address = GetString(AdapterContext.ImportedData.Company.Address, DataModelSizes.CompanyData.Address);
                configurationService.Configuration.CompanyData.City = GetString(AdapterContext.ImportedData.Company.City, DataModelSizes.CompanyData.City);
                configurationService.Configuration.CompanyData.ZipCode = GetString(AdapterContext.ImportedData.Company.ZipCode, DataModelSizes.CompanyData.ZipCode);
                // Province is set to an empty string rather than copied, so any previous province
                // is lost on replace.
                configurationService.Configuration.CompanyData.Province = "";
                configurationService.Configuration.CompanyData.Country = GetString(AdapterContext.ImportedData.Company.Country, DataModelSizes.CompanyData.Country);
                configurationService.Configuration.CompanyData.Phone = GetString(AdapterContext.ImportedData.Company.Phone, DataModelSizes.CompanyData.Phone);
                configurationService.Configuration.CompanyData.Email = GetString(AdapterContext.ImportedData.Company.Email, DataModelSizes.CompanyData.Email);
                // The logo is cleared first, so a null or zero-length imported logo removes the
                // existing one instead of keeping it.
                configurationService.Configuration.CompanyData.Logo = null;

                bool importLogo = false;

                if (AdapterContext.ImportedData.Company.Logo != null)
                {
                    if (AdapterContext.ImportedData.Company.Logo.Length != 0)
                    {
                        importLogo = true;
                    }
                }

                if (importLogo)
                {
                    configurationService.Configuration.CompanyData.Logo = AdapterContext.ImportedData.Company.Logo;
                }

                // A logo shorter than 100 bytes is discarded, so for example a 50-byte imported
                // array ends up as null.
                if (configurationService.Configuration.CompanyData.Logo != null && configurationService.Configuration.CompanyData.Logo.Length < 100)
                {
                    configurationService.Configuration.CompanyData.Logo = null;
                }

                configurationService.UpdateConfiguration(configurationService.Configuration);
            }
            finally
            {
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 1);
            }
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Returns true at the first text field whose GetString result, cut to the same size limit
        /// as Save uses, is not empty. It checks Name, Address, City, ZipCode, Country, Phone and
        /// Email in that order, then a non-null logo with nonzero length. Province is not checked.
        /// </summary>
        private bool DoesImportedDateContainAnyCompanyDataOrDefaultData()
        {
            if (GetString(AdapterContext.ImportedData.Company.Name, DataModelSizes.CompanyData.Name) != "")
            {
                return true;
            }

            if (GetString(AdapterContext.ImportedData.Company.Address, DataModelSizes.CompanyData.Address) != "")
            {
                return true;
            }

            if (GetString(AdapterContext.ImportedData.Company.City, DataModelSizes.CompanyData.City) != "")
            {
                return true;
            }

            if (GetString(AdapterContext.ImportedData.Company.ZipCode, DataModelSizes.CompanyData.ZipCode) != "")
            {
                return true;
            }

            if (GetString(AdapterContext.ImportedData.Company.Country, DataModelSizes.CompanyData.Country) != "")
            {
                return true;
            }

            if (GetString(AdapterContext.ImportedData.Company.Phone, DataModelSizes.CompanyData.Phone) != "")
            {
                return true;
            }

            if (GetString(AdapterContext.ImportedData.Company.Email, DataModelSizes.CompanyData.Email) != "")
            {
                return true;
            }

            if (AdapterContext.ImportedData.Company.Logo != null)
            {
                if (AdapterContext.ImportedData.Company.Logo.Length != 0)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion Private methods
    }
}
