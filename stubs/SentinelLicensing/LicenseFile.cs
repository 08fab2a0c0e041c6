// Stand-in for the licence library, which no registry serves: only the member the program calls.
// It always refuses: no licence is found in any file, so no feature is activated and no expiry
// date is given that a check could pass.
namespace SentinelLicensing
{
    public static class LicenseFile
    {
        /// <summary>
        /// Opens a licence file locked to the given locking system and returns its content as
        /// JSON, or null when the file holds no licence for it.
        /// </summary>
        public static string Open(byte[] licenseFileData, string lockingSystemId)
        {
            return null;
        }
    }
}
