using ElvoTor.DataModel;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using SentinelLicensing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace ElvoTor.Managers.License
{
    /// <summary>
    /// Keeps the licence file in the licence folder, opens it through the licence library for the
    /// current keyspace and answers the feature checks from what it holds. With no licence loaded
    /// every feature check fails.
    /// </summary>
    public class LicenseManager : ManagerBase, ICLIQLicenseManager
    {
        private const string LICENSE_FILE_NAME = "License.lic";
        private const string BACKUP_EXTENSION = ".bak";

        private LicenseInfo license;

        public LicenseManager()
        {
            CurrentMKS = "";
        }

        public string CurrentMKS { get; set; }

        public bool LicenseLoaded
        {
            get { return license != null; }
        }

        private string LicenseFilePath
        {
            get { return Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetLicenseLocation(), LICENSE_FILE_NAME); }
        }

        private ILogManager LogManager
        {
            get { return ServiceLocator.Current.GetService<ILogManager>(); }
        }

        public bool IsLicenseFileFound()
        {
            return File.Exists(LicenseFilePath);
        }

        /// <summary>
        /// Opens the licence for CurrentMKS. On success CurrentMKS takes the locking system the
        /// licence is bound to.
        /// </summary>
        public bool LoadLicense()
        {
            license = null;
            if (!IsLicenseFileFound())
            {
                LogManager.LogTechnical("LicenseManager.LoadLicense: no license file found");
                return false;
            }

            string licenseData = LicenseFile.Open(File.ReadAllBytes(LicenseFilePath), CurrentMKS);
            if (licenseData == null)
            {
                LogManager.LogTechnical("LicenseManager.LoadLicense: the license file holds no license for this system");
                return false;
            }

            license = JsonSerializer.Deserialize<LicenseInfo>(licenseData);
            CurrentMKS = license.LockingSystemId;
            return true;
        }

        public List<string> GetLicenseAvailableFeatures()
        {
            List<string> features = new List<string>();
            if (license?.Features == null)
            {
                return features;
            }

            foreach (var property in typeof(LicenseInfo.FeaturesList).GetProperties())
            {
                if (property.GetValue(license.Features) != null)
                {
                    features.Add(property.Name);
                }
            }
            return features;
        }

        public DateTime LicenseExpirationDate()
        {
            // Without a licence: one second before 1970-01-01, the value the callers take as
            // "no date".
            return license != null ? license.EndDate : new DateTime(1970, 1, 1).AddSeconds(-1);
        }

        public bool InstallLicense(string licenseFilePath)
        {
            return CopyFile(licenseFilePath, LicenseFilePath);
        }

        public bool UninstallLicense()
        {
            license = null;
            return DeleteFile(LicenseFilePath);
        }

        public bool CheckIfCLMFeatureActivated()
        {
            return IsCLMLicensed();
        }

        public bool CheckIfMultiSystemFeatureActivated()
        {
            return IsMultiSystemLicensed();
        }

        /// <summary>
        /// The keyspace the database's licence lock ID was made for, or an empty text when the
        /// database holds none.
        /// </summary>
        public string GetDatabaseMKS()
        {
            byte[] lockID = ServiceLocator.Current.GetService<IConfigurationService>().Configuration.Other.DBLicenseCustomLockID;
            return lockID == null ? "" : DecryptDBLockingID(lockID);
        }

        public bool DoLicenseFileBackup()
        {
            return CopyFile(LicenseFilePath, LicenseFilePath + BACKUP_EXTENSION);
        }

        public bool DeleteLicenceFileBackup()
        {
            return DeleteFile(LicenseFilePath + BACKUP_EXTENSION);
        }

        public bool RestoreLicenseFileBackup()
        {
            return CopyFile(LicenseFilePath + BACKUP_EXTENSION, LicenseFilePath);
        }

        public bool IsCLMLicensed() { return license?.Features?.CLM_CLM != null; }
        public bool IsMultiSystemLicensed() { return license?.Features?.CLM_MultiSystem != null; }
        public bool IsApproverCKeyLicensed() { return license?.Features?.CLM_Approver != null; }
        public bool IsForeignSystemsManagementLicensed() { return license?.Features?.CLM_MechanicalElements != null; }
        public bool IsImportExportLicensed() { return license?.Features?.CLM_ImportExport != null; }
        public bool IsImportPlusCLIQLicensed() { return license?.Features?.CLM_ImportCLIQ != null; }
        public bool IsDealerVersionLicensed() { return license?.Features?.CLM_Watermark != null; }
        public bool IsRemoteLicensed() { return license?.Features?.CLM_CLMRemote != null; }

        /// <summary>
        /// The number of wall programming devices the licence allows; none without the feature.
        /// </summary>
        public int GetMaxAvailableWPD()
        {
            object value = license?.Features?.CLM_WPDPlus?.Value;
            if (value is JsonElement element && element.ValueKind == JsonValueKind.Number)
            {
                return element.GetInt32();
            }
            return value != null && int.TryParse(value.ToString(), out int count) ? count : 0;
        }

        public bool TestLicenseCustomLockID(byte[] databaseCustomLockID)
        {
            if (databaseCustomLockID == null)
            {
                throw new ArgumentException("databaseCustomLockID");
            }
            return TestLicenseCustomLockID(DecryptDBLockingID(databaseCustomLockID));
        }

        /// <summary>
        /// Opens the licence for mks (CurrentMKS when empty) and tells whether it is bound to that
        /// keyspace. CurrentMKS is left as it was.
        /// </summary>
        public bool TestLicenseCustomLockID(string mks = "")
        {
            string previousMKS = CurrentMKS;
            string testedMKS = string.IsNullOrEmpty(mks) ? CurrentMKS : mks;
            try
            {
                CurrentMKS = testedMKS;
                return LoadLicense() && CurrentMKS == testedMKS;
            }
            finally
            {
                CurrentMKS = previousMKS;
            }
        }

        /// <summary>
        /// Binds the keyspace to this computer, so the lock ID is only readable here.
        /// </summary>
        public byte[] GenerateDatabaseCustomLockID(string mks)
        {
            return ProtectedData.Protect(Encoding.UTF8.GetBytes(mks ?? ""), null, DataProtectionScope.LocalMachine);
        }

        /// <summary>
        /// Returns an empty text when the lock ID was not made on this computer.
        /// </summary>
        public string DecryptDBLockingID(byte[] customLockingID)
        {
            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(customLockingID, null, DataProtectionScope.LocalMachine));
            }
            catch (CryptographicException e)
            {
                LogManager.LogException(e);
                return "";
            }
        }

        private bool CopyFile(string source, string destination)
        {
            try
            {
                File.Copy(source, destination, true);
                return true;
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return false;
            }
        }

        private bool DeleteFile(string path)
        {
            try
            {
                File.Delete(path);
                return true;
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                return false;
            }
        }
    }
}
