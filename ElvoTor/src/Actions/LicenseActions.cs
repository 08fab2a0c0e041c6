using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.FileDialogs.Interfaces;
using ElvoTor.Managers.License;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Languages;
using ElvoTor.Utils.DependencyInjection;
using System;
using ElvoTor.Types.Views;
using ElvoTor.Actions.Base;
using ElvoTor.Utils;

namespace ElvoTor.Actions
{
	/// <summary>
	/// The license actions
	/// </summary>
	public class LicenseActions : ActionsBase, ILicenseActions
	{

		#region Public Methods

		/// <summary>
		/// Fixes the current mks license according to the file chosen by the user
		/// </summary>
		/// <returns>
		///   <c>true</c> if the reparation was done successfully; otherwise, <c>false</c>.
		/// </returns>
		public bool FixLicense()
		{
			ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
			IFileDialogManager fileDialogManager = ServiceLocator.Current.GetService<IFileDialogManager>();
			ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
			IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();

			// Each pass starts with fresh state flags so the finally block of one attempt only
			// rolls back what that attempt changed.
			while (true)//Loop to allow user to retry after an error has occured
			{
				bool isNewLicenseInstalled = false;
				bool isBackupMade = false;
				bool isReparationSuccessful = false;
				byte[] backupDBLicenseCustomLockID = null;
				try
				{
					//Getting the new license file
					String licenseNewPath = fileDialogManager.ShowLicenseOpenDialog();
					// A cancelled file dialog ends the repair without touching the installed
					// licence or configuration.
					if (licenseNewPath == null)
					{
						return false;
					}

					//Backing up the existing license file if there is one before we erase it
					if (licenseManager.IsLicenseFileFound())
					{
						// The flag is set whether or not the backup call reports success, so the
						// finally block will attempt a restore or delete either way.
						bool isBackupDone = licenseManager.DoLicenseFileBackup();
						isBackupMade = true;
					}

					//Installing the new license file
					if (!licenseManager.InstallLicense(licenseNewPath))
					{
						MessageDialogManager.ShowError(LanguageManager[LangID.C_STR_REPAIRLICENCEFILENOTINSTALLED]);
						throw new Exception("Could not install the license file");
					}
					isNewLicenseInstalled = true;

					//Backing up the current DBLicenseCustomLockID before we test other ones
					backupDBLicenseCustomLockID = configurationService.Configuration.Other.DBLicenseCustomLockID;

					//Looping through all MKS stored in datbase
					DateTime dt = new DateTime(1970, 1, 1).AddSeconds(-1);

					// One second before 1970-01-01 marks a licence with no expiration date; only
					// other dates are checked against now.
					if (licenseManager.LicenseExpirationDate() != dt)
					{
						if (licenseManager.LicenseExpirationDate() < DateTime.Now)
						{
							LogManager.LogTechnical("Fix licence: common field 'SURVEIL' has expired. ");
							DateTime froq = licenseManager.LicenseExpirationDate();
							string val = string.Format("{0}/{1}/{2}", froq.Day, froq.Month, froq.Year);
							MessageDialogManager.ShowInformation(String.Format(LanguageManager[LangID.C_STR_SUBSCRIPTIONEXPIREDDATE1], val));
							// Returning here leaves isReparationSuccessful false, so the finally
							// block restores the old licence and lock ID.
							return isReparationSuccessful;
						}
					}
					var systemsPersister = ServiceLocator.Current.GetService<ISystemsTransceiver>();
					var systems = systemsPersister.GetSystems();
					int systemCount = systems.Count;
					var list = "";
					for (int systemId = 0; systemId < systemCount; systemId++)
					{
						var system = systems[systemId];
						// Each stored system is tried in order; the first one whose lock ID lets
						// the licence load with the CLM feature active wins.
						licenseManager.CurrentMKS = system.SystemNumber;
						if (systemId != 0)
						{
							list += ", ";
						}
						list += system.SystemNumber;

						// The lock ID derived from this system number is written to configuration
						// before loading, because the licence is loaded against it.
						configurationService.Configuration.Other.DBLicenseCustomLockID = licenseManager.GenerateDatabaseCustomLockID(licenseManager.CurrentMKS);
						configurationService.UpdateConfiguration(configurationService.Configuration);

						// A load failure aborts the whole repair rather than moving on to the next
						// system.
						if (!licenseManager.LoadLicense())
						{
							MessageDialogManager.ShowError(LanguageManager[LangID.C_STR_REPAIRERRORLOADINGLICENSE]);
							throw new Exception("Could not open the license file");
						}

						// Only for this concrete manager, a CurrentMKS that no longer equals the
						// system number after loading means the licence belongs elsewhere, so the
						// next system is tried.
						if (licenseManager is LicenseManager)
						{
							if (licenseManager.CurrentMKS != system.SystemNumber)
							{
								continue;
							}
						}

						if (licenseManager.CheckIfCLMFeatureActivated())
						{
							// With more than one stored system the licence must also allow
							// multiple systems; otherwise the repair stops without retry.
							if (systemCount > 1)
							{
								if (!licenseManager.IsMultiSystemLicensed())
								{
									MessageDialogManager.ShowInformation(LanguageManager[LangID.C_STR_MULTISYSTEMNOTLICENSED]);
									return isReparationSuccessful;
								}
							}
							isReparationSuccessful = true;

							//Storing the selected MKS number in the configuration file
							DataModel.Configuration currentConfiguration = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration();
							currentConfiguration.Other.LicensedMKS = system.SystemNumber;
							ServiceLocator.Current.GetService<IConfigurationService>().UpdateConfiguration(currentConfiguration);

							//Showing the license data
							ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<Views.General.ViewLicenseFeatures>
								(ViewName.LICENSE_FEATURES);

							break;
						}
					}
					// An empty system list also lands here, with an empty list of numbers in the
					// retry prompt.
					if (!isReparationSuccessful)
					{
						//We did not find any good MKS, prompting user to retry or abort
						if (MessageDialogManager.ShowInformation_Cancel_Retry(
									LanguageManager[LangID.C_STR_INCORRECTCOMPUTERNAME] + Environment.NewLine + Environment.NewLine +
									LanguageManager[LangID.C_STR_LICENSEKEYWRITTENLASTMKS] + " " + list) ==
							MessageDialogButtonType.Cancel)
						{
							return false;
						}
						// Retry reopens the file dialog; the finally block has already rolled this
						// attempt back.
						continue;
					}

					return isReparationSuccessful;
				}
				catch (Exception ex)
				{
					logManager.LogException(ex);
					logManager.LogError("Failed to fix license");
					return false;
				}
				finally
				{
					//Cleanning up

					//Restoring or deleting the backup files
					if (isBackupMade)
					{
						// On success the backup is discarded; on any failure or early return the
						// previous licence file is put back.
						if (isReparationSuccessful)
						{
							bool isDeleteBackupDone = licenseManager.DeleteLicenceFileBackup();
						}
						else
						{
							bool isRestoreBackupDone = licenseManager.RestoreLicenseFileBackup();
						}
					}

					// Every unsuccessful exit, including a cancel at the retry prompt, uninstalls
					// the new file and restores the saved lock ID, which is still null if the
					// failure came before it was saved.
					if (!isReparationSuccessful)
					{
						//Reparation failed we need to revert changes
						if (isNewLicenseInstalled)
						{
							//The new license file could not be loaded. Removing the file we installed
							bool isUninstallDone = licenseManager.UninstallLicense();
						}
						configurationService.Configuration.Other.DBLicenseCustomLockID = backupDBLicenseCustomLockID;
						configurationService.UpdateConfiguration(configurationService.Configuration);
					}

				}
			}
		}

		/// <summary>
		/// Determines whether the license file is compatible with the provided MKS
		/// </summary>
		/// <param name="mks">The MKS.</param>
		/// <returns>
		///   <c>true</c> if [is compatible license with MKS] [the specified MKS]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsCompatibleLicenseWithMKS(string mks)
		{
			ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();

			// Each check is a precondition for the next; the first failure answers false.
			if (!licenseManager.IsLicenseFileFound())
			{
				return false;
			}
			if (!licenseManager.TestLicenseCustomLockID(mks))
			{
				return false;
			}

			// The licence is first loaded against the MKS recorded in the database, not the one
			// passed in.
			licenseManager.CurrentMKS = licenseManager.GetDatabaseMKS();
			if (!licenseManager.LoadLicense())
			{
				return false;
			}

			if (!licenseManager.CheckIfCLMFeatureActivated())
			{
				return false;
			}

			// A multi-system licence accepts any MKS once CLM is active for the database MKS.
			if (licenseManager.CheckIfMultiSystemFeatureActivated())
			{
				return true;
			}
			else
			{
				// Otherwise CLM must also be active when the passed MKS is current.
				licenseManager.CurrentMKS = mks;
				if (!licenseManager.CheckIfCLMFeatureActivated())
				{
					return false;
				}
				return true;
			}

		}

        /// <summary>
        /// Changes the license after major version update.
        /// </summary>
        /// <param name="licenseFilePath">The license file path.</param>
        /// <returns></returns>
        public bool ChangeLicenseAfterMajorUpdate(string licenseFilePath = "")
		{
			// Follows the same install, test and roll-back sequence as FixLicense, using the given
			// path instead of a file dialog.
			ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
			IFileDialogManager fileDialogManager = ServiceLocator.Current.GetService<IFileDialogManager>();
			ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
			IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();

			while (true)//Loop to allow user to retry after an error has occured
			{
				bool isNewLicenseInstalled = false;
				bool isBackupMade = false;
				bool changeSuccessfull = false;
				byte[] backupDBLicenseCustomLockID = null;
				try
				{
					//Backing up the existing license file if there is one before we erase it
					if (licenseManager.IsLicenseFileFound())
					{
						bool isBackupDone = licenseManager.DoLicenseFileBackup();
						isBackupMade = true;
					}

					//Installing the new license file
					if (!licenseManager.InstallLicense(licenseFilePath))
					{
						MessageDialogManager.ShowError(LanguageManager[LangID.C_STR_REPAIRLICENCEFILENOTINSTALLED]);
						throw new Exception("Could not install the license file");
					}
					isNewLicenseInstalled = true;

					//Backing up the current DBLicenseCustomLockID before we test other ones
					backupDBLicenseCustomLockID = configurationService.Configuration.Other.DBLicenseCustomLockID;

					//Looping through all MKS stored in datbase
					DateTime dt = new DateTime(1970, 1, 1); dt = dt.AddSeconds(-1);

					if (licenseManager.LicenseExpirationDate() != dt)
					{
						if (licenseManager.LicenseExpirationDate() < DateTime.Now)
						{
							LogManager.LogTechnical("Fix licence: common field 'SURVEIL' has expired. ");
							DateTime froq = licenseManager.LicenseExpirationDate();
							string val = $"{froq.Day}/{froq.Month}/{froq.Year}";
							MessageDialogManager.ShowInformation(String.Format(LanguageManager[LangID.C_STR_SUBSCRIPTIONEXPIREDDATE1], val));
							return changeSuccessfull;
						}
					}
					var systemsPersister = ServiceLocator.Current.GetService<ISystemsTransceiver>();
					var systems = systemsPersister.GetSystems();
					int systemCount = systems.Count;
					var list = "";
					for (int systemId = 0; systemId < systemCount; systemId++)
					{
						var system = systems[systemId];
						licenseManager.CurrentMKS = system.SystemNumber;
						if (systemId != 0)
						{
							list += ", ";
						}
						list += system.SystemNumber;

						configurationService.Configuration.Other.DBLicenseCustomLockID = licenseManager.GenerateDatabaseCustomLockID(licenseManager.CurrentMKS);
						// Here the configuration is saved through UpdateConfigurationCustomLockID
						// rather than UpdateConfiguration.
						configurationService.UpdateConfigurationCustomLockID(configurationService.Configuration);

						if (!licenseManager.LoadLicense())
						{
							MessageDialogManager.ShowError(LanguageManager[LangID.C_STR_REPAIRERRORLOADINGLICENSE]);
							throw new Exception("Could not open the license file");
						}

						// No concrete-type check on CurrentMKS is made here, unlike FixLicense.
						if (licenseManager.CheckIfCLMFeatureActivated())
						{
							if (systemCount > 1)
							{
								if (!licenseManager.IsMultiSystemLicensed())
								{
									MessageDialogManager.ShowInformation(LanguageManager[LangID.C_STR_MULTISYSTEMNOTLICENSED]);
									return changeSuccessfull;
								}
							}
							changeSuccessfull = true;

							//Storing the selected MKS number in the configuration file
							var currentConfiguration = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration();
							// LicensedMKS is set on the freshly read configuration, but the save
							// below is made with the service's own Configuration instance.
							currentConfiguration.Other.LicensedMKS = system.SystemNumber;
							configurationService.UpdateConfigurationCustomLockID(configurationService.Configuration);

							//Showing the license data
							ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<Views.General.ViewLicenseFeatures>
								(ViewName.LICENSE_FEATURES);

							break;
						}
					}
					if (!changeSuccessfull)
					{
						//We did not find any good MKS, prompting user to retry or abort
						if (MessageDialogManager.ShowInformation_Cancel_Retry(
							LanguageManager[LangID.C_STR_INCORRECTCOMPUTERNAME] + Environment.NewLine + Environment.NewLine +
						LanguageManager[LangID.C_STR_LICENSEKEYWRITTENLASTMKSLIST] + Environment.NewLine + list +
						Environment.NewLine + Environment.NewLine + String.Format(LanguageManager[LangID.C_STR_RETRY], 2)) ==
							MessageDialogButtonType.Cancel)
						{
							return false;
						}
						// Retry loops with the same path, since no new file is asked for.
						continue;
					}

					return changeSuccessfull;
				}
				catch (Exception ex)
				{
					logManager.LogException(ex);
					logManager.LogError("Failed to fix license");
					return false;
				}
				finally
				{
					//Cleanning up

					//Restoring or deleting the backup files
					if (isBackupMade)
					{
						if (changeSuccessfull)
						{
							bool isDeleteBackupDone = licenseManager.DeleteLicenceFileBackup();
						}
						else
						{
							bool isRestoreBackupDone = licenseManager.RestoreLicenseFileBackup();
						}
					}

					if (!changeSuccessfull)
					{
						//Reparation failed we need to revert changes
						if (isNewLicenseInstalled)
						{
							//The new license file could not be loaded. Removing the file we installed
							bool isUninstallDone = licenseManager.UninstallLicense();
						}
						configurationService.Configuration.Other.DBLicenseCustomLockID = backupDBLicenseCustomLockID;
						configurationService.UpdateConfigurationCustomLockID(configurationService.Configuration);
					}

				}

			}

		}
		#endregion
	}
}
