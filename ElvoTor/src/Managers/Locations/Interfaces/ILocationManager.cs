/*
 * Declares the folder locations the application uses, each returned as a string. Only the two
 * controller methods take a flag, which by its name asks for the folder to be created when it is
 * absent. The other methods take no arguments.
 */
using ElvoTor.Managers.Base;

namespace ElvoTor.Managers.Locations.Interfaces
{
    public interface ILocationManager: IManagerBase
    {
        string GetExeLocation();
        string GetUsersApplicationDataLocation();
        string GetRemoteCertificatesLocation();
        string GetLogsLocation();
        string GetLanguagesLocation();
        string GetTemporaryLocation();
        string GetLicenseLocation();
        string Get3rdPartyLicensesLocation();
        string GetAACompanyLogosLocation();
        string GetRecommendationsLocation();
        string GetHelpLocation();
        string GetMyDocumentsLocation();
        string GetBackupLocation();
        string GetAutomaticBackupLocation();
        string GetDefaultHandOutInTemplatesLocation();
        string GetPersonTemplatesLocation();
        string GetControllerSoftwareLocation(bool createFolderIfDoesNotExists);
        string GetControllerOSLocation(bool createIfDoesNoExist);
    }
}
