using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using ElvoTor.DataModel;
using SentinelLicensing;

namespace WPFInstaller.Utils.Installation
{
    /// <summary>
    /// Opens a licence file through the licence library, as the management program does. The
    /// file holds the licence entries of one locking system.
    /// </summary>
    public class LicenseUtils
    {
        public List<LicenseInfo> LicenseData { get; private set; }

        public string CurrentMKS { get; private set; }

        /// <summary>
        /// Returns false when the library finds no licence in the file.
        /// </summary>
        public bool DecryptFile(string licenseFile)
        {
            string licenseData = LicenseFile.Open(File.ReadAllBytes(licenseFile), "");
            if (licenseData == null)
            {
                return false;
            }

            LicenseData = JsonSerializer.Deserialize<List<LicenseInfo>>(licenseData);
            CurrentMKS = LicenseData[0].LockingSystemId;
            return true;
        }
    }
}
