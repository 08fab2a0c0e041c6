#region Using Directives

using System;
using System.IO;
using System.Reflection;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

#endregion

namespace ElvoTor.Managers.Locations
{
    /// <summary>
    /// The location manager. Used to get paths for specific purposes.
    /// </summary>
    public class LocationManager : ManagerBase, ILocationManager
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of LocationManager.
        /// </summary>
        public LocationManager()
        {
            // Taken from the executing assembly's file, so it is the folder of this module and
            // ends in a backslash.
            this.ExeLocation = AddSlash(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
        }

        #endregion

        #region ILocationManager Members

        /// <summary>
        /// Gets the directory where the software is located.
        /// </summary>
        public string GetExeLocation()
        {
            // ExeLocation already ends in a backslash, so AddSlash leaves it unchanged here.
            return AddSlash(ExeLocation);
        }

        /// <summary>
        /// Gets the location used for storing CLIQ Local Manager settings.
        /// </summary>
        public string GetUsersApplicationDataLocation()
        {
            // Under CommonApplicationData, so settings, logs, backups and the license are shared
            // by all Windows users on the machine.
            string directory = AddSlash(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CLIQ_LOCAL_MANAGER_CONST));

            // Each call creates the folder if it is missing, so callers can write into the
            // returned path straight away.
            CheckAndCreateDirectory(directory);

            return directory;
        }

        /// <summary>
        /// Get the certificates folder directory.
        /// </summary>
        public string GetRemoteCertificatesLocation()
        {
            // Calling GetUsersApplicationDataLocation first also makes sure the parent folder
            // exists.
            string directory = AddSlash(Path.Combine(GetUsersApplicationDataLocation(), REMOTE_CERTIFICATES_CONST));

            CheckAndCreateDirectory(directory);

            return directory;
        }

        /// <summary>
        /// Gets the directory where the logs will be saved.
        /// </summary>
        public string GetLogsLocation()
        {
            string directory = AddSlash(Path.Combine(GetUsersApplicationDataLocation(), LOGS_CONST));

            CheckAndCreateDirectory(directory);

            return directory;
        }

        /// <summary>
        /// Gets the location of the controller software
        /// </summary>
        public string GetControllerSoftwareLocation(bool createIfDoesNoExist)
        {
            string directory = AddSlash(Path.Combine(GetUsersApplicationDataLocation(), CONTROLLER_CONST));

            // When false, the returned path may not exist; callers must check before reading from
            // it.
            if (createIfDoesNoExist)
            {
                CheckAndCreateDirectory(directory);
            }

            return directory;
        }

        /// <summary>
        /// Gets the location of the controller operating system
        /// </summary>
        public string GetControllerOSLocation(bool createIfDoesNoExist)
        {
            string directory = AddSlash(Path.Combine(GetUsersApplicationDataLocation(), CONTROLLER_OS_CONST));

            if (createIfDoesNoExist)
            {
                CheckAndCreateDirectory(directory);
            }

            return directory;
        }

        /// <summary>
        /// Gets the directory where the software language file is located.
        /// </summary>
        public string GetLanguagesLocation()
        {
            // Not created here; LoadAvailableLanguages lists its files and throws if the folder is
            // absent.
            return AddSlash(Path.Combine(GetExeLocation(), LANGUAGES_CONST));
        }

        /// <summary>
        /// Gets the temporary location of the software.
        /// </summary>
        public string GetTemporaryLocation()
        {
            string directory = AddSlash(Path.Combine(GetUsersApplicationDataLocation(), TEMPORARY_CONST));

            CheckAndCreateDirectory(directory);

            return directory;
        }

        /// <summary>
        /// Gets the directory where the third party licenses are located.
        /// </summary>
        public string Get3rdPartyLicensesLocation()
        {
            // These folders sit beside the executable; creating them can fail where the install
            // folder is read-only.
            string directory = AddSlash(Path.Combine(GetExeLocation(), LICENSES_CONST));

            CheckAndCreateDirectory(directory);

            return directory;
        }

        /// <summary>
        /// Gets the directory where all aa company logos are stored.
        /// </summary>
        public string GetAACompanyLogosLocation()
        {
            string directory = AddSlash(Path.Combine(GetExeLocation(), AACOMPANYLOGOS_CONST));

            CheckAndCreateDirectory(directory);

            return directory;
        }

        /// <summary>
        /// Gets the directory where all the recommendation files are stored.
        /// </summary>
        public string GetRecommendationsLocation()
        {
            string directory = AddSlash(Path.Combine(GetExeLocation(), RECOMENDATIONS_CONST));

            CheckAndCreateDirectory(directory);

            return directory;
        }

        /// <summary>
        /// Gets the directory where help files are stored.
        /// </summary>
        public string GetHelpLocation()
        {
            string directory = AddSlash(Path.Combine(GetExeLocation(), HELP_CONST));

            CheckAndCreateDirectory(directory);

            return directory;
        }

        /// <summary>
        /// Gets the My documents location of the current windows user.
        /// </summary>
        public string GetMyDocumentsLocation()
        {
            return AddSlash(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        }

        /// <summary>
        /// Gets the directory where the backup files will be stored.
        /// </summary>
        public string GetBackupLocation()
        {
            // Comes from user configuration; the folder is not created and an unset path makes
            // AddSlash throw.
            return AddSlash(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.Other.BackupPath);
        }

        /// <summary>
        /// Gets the automatic backup location
        /// </summary>
        public string GetAutomaticBackupLocation()
        {
            var directory = AddSlash(Path.Combine(GetUsersApplicationDataLocation(), BACKUPS_CONST));
            CheckAndCreateDirectory(directory);

            return directory;
        }

        /// <summary>
        /// Gets the default hand out in templates location
        /// </summary>
        public string GetDefaultHandOutInTemplatesLocation()
        {
            string directory = AddSlash(Path.Combine(GetExeLocation(), SECURITY_DOCUMENT_DEFAULT_CREATEHANDOUTIN_TEMPLATES_CONST));

            CheckAndCreateDirectory(directory);

            return directory;
        }

        /// <summary>
        /// Gets the person templates location
        /// </summary>
        public string GetPersonTemplatesLocation()
        {
            string directory = AddSlash(Path.Combine(GetExeLocation(), CREATEPERSONTEMPLATES_CONST));

            CheckAndCreateDirectory(directory);

            return directory;
        }

        /// <summary>
        /// Gets the license location.
        /// </summary>
        /// <returns>The license location.</returns>
        public string GetLicenseLocation()
        {
            // The license shares the settings folder instead of a subfolder of its own.
            return GetUsersApplicationDataLocation();
        }

        #endregion

        #region Methods

        private string AddSlash(string path)
        {
            // Ensures one trailing backslash so callers can append file names directly; e.g.
            // "C:\\App" becomes "C:\\App\\". A null path throws.
            if (!path.EndsWith("\\"))
            {
                path = path + "\\";
            }

            return path;
        }

        private void CheckAndCreateDirectory(string directory)
        {
            // CreateDirectory also makes missing parent folders.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        #endregion

        #region Attributes

        private const string CLIQ_LOCAL_MANAGER_CONST = "CLIQ Local Manager";
        private const string LOGS_CONST = "Logs";
        private const string BACKUPS_CONST = "Backups";
        private const string LANGUAGES_CONST = "Languages";
        private const string TEMPORARY_CONST = "Temporary";
        private const string LICENSES_CONST = "Licenses";
        private const string AACOMPANYLOGOS_CONST = "AACompanyLogos";
        private const string RECOMENDATIONS_CONST = "Recommendations";
        private const string HELP_CONST = "Help";
        private const string SECURITY_DOCUMENT_DEFAULT_CREATEHANDOUTIN_TEMPLATES_CONST = "DefaultHandOutInTemplates";
        private const string CREATEPERSONTEMPLATES_CONST = "PersonTemplates";
        // The hand out/in template files in the default templates folder are RTF files.
        public const string HandOutInTemplateDefaultExtension = "*.rtf";
        private const string CONTROLLER_CONST = "Controller";
        private const string REMOTE_CERTIFICATES_CONST = "RemoteCertificates";
        private const string CONTROLLER_OS_CONST = "ControllerOS";

        private string ExeLocation = "";

        #endregion
    }
}
