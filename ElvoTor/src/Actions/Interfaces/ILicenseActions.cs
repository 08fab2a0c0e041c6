/*
 * Declares license operations that each return a bool; the license file path for the post-update
 * change defaults to an empty string.
 */
namespace ElvoTor.Actions.Interfaces
{
    public interface ILicenseActions
    {
        bool FixLicense();

        bool IsCompatibleLicenseWithMKS(string mks);

        bool ChangeLicenseAfterMajorUpdate(string licenseFilePath = "");
    }
}
