using System;
using System.Collections.Generic;

namespace ElvoTor.Managers.License.Interfaces
{
    /// <summary>
    /// Contract for license handling: loading, installing, feature checks and tying a license to a
    /// database lock ID.
    /// </summary>
    public interface ICLIQLicenseManager
    {
        /// <summary>
        /// The keyspace the license checks currently apply to; set it before testing a license
        /// against a database.
        /// </summary>
        string CurrentMKS { get; set; }

        bool LicenseLoaded { get; }

        bool IsLicenseFileFound();

        /// <summary>
        /// It's licensed by default, if no license found, will be unlicensed
        /// </summary>
        bool LoadLicense();

        List<string> GetLicenseAvailableFeatures();

        /// <summary>
        /// Only meaningful once LicenseLoaded is true.
        /// </summary>
        DateTime LicenseExpirationDate();

        bool InstallLicense(string licenseFilePath);
        bool UninstallLicense();

        bool CheckIfCLMFeatureActivated();
        bool CheckIfMultiSystemFeatureActivated();

        string GetDatabaseMKS();

        /// <summary>
        /// Backup, delete and restore form one sequence around installing a license, so a failed
        /// install can be rolled back to the previous file.
        /// </summary>
        bool DoLicenseFileBackup();
        bool DeleteLicenceFileBackup();
        bool RestoreLicenseFileBackup();

        bool IsCLMLicensed();
        bool IsMultiSystemLicensed();
        bool IsApproverCKeyLicensed();
        bool IsForeignSystemsManagementLicensed();
        bool IsImportExportLicensed();
        bool IsImportPlusCLIQLicensed();
        bool IsDealerVersionLicensed();
        bool IsRemoteLicensed();

        /// <summary>
        /// Upper limit on a licensed count used when adding items; the meaning of WPD is not
        /// defined here.
        /// </summary>
        int GetMaxAvailableWPD();

        /// <summary>Tests the license bind to a custom Locking ID (used for backups or migration)</summary>
        /// <param name="databaseCustomLockID">Db custom locking ID.</param>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="LicenseException">if by decrypting the license has expired.</exception>
        /// <exception cref="LicenseException">if by decrypting license was created after this moment.</exception>
        bool TestLicenseCustomLockID(byte[] databaseCustomLockID);

        /// <summary>Tests the license bind to a mks under the computer's custom Locking ID.</summary>
        /// <param name="mks">The modularized keyspace corresponding to this database.</param>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="LicenseException">if by decrypting the license has expired.</exception>
        /// <exception cref="LicenseException">if by decrypting license was created after this moment.</exception>
        bool TestLicenseCustomLockID(string mks = "");

        /// <summary>
        /// Produces the lock ID that TestLicenseCustomLockID(byte[]) later checks, so both must use
        /// the same mks.
        /// </summary>
        byte[] GenerateDatabaseCustomLockID(string mks);

        /// <summary>
        /// Inverse of GenerateDatabaseCustomLockID for reading a stored lock ID.
        /// </summary>
        string DecryptDBLockingID(byte[] customLockingID);
    }

}
