using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ElvoTor.Utils.Version
{
    public class VersionUtils
    {
        private readonly ILanguageManager languageManager = ServiceLocator.Current.GetService<ILanguageManager>();

        public VersionUtils()
        {
        }

        private ILanguageManager LanguageManager
        {
            get
            {
                return languageManager;
            }
        }

        public string GetVersionNumber()
        {
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            string currentBranch = "";

            // Looks for String*.xml in the user's application data location, falling back to
            // Results*.xml. If both searches find nothing, the suffix stays empty. GetFiles throws
            // if the directory does not exist. When several files match, the first one in the
            // returned array is used.
            string[] files = Directory.GetFiles(ServiceLocator.Current.GetService<Managers.Locations.Interfaces.ILocationManager>().GetUsersApplicationDataLocation(), "String*.xml");
            if (files.Count() == 0)
            {
                files = Directory.GetFiles(ServiceLocator.Current.GetService<Managers.Locations.Interfaces.ILocationManager>().GetUsersApplicationDataLocation(), "Results*.xml");
            }
            if (files.Count() > 0)
            {
                string fileName = files[0];
                // The suffix is whatever follows the location string in the full path, so it
                // includes the file name and its .xml extension.
                currentBranch = fileName.Substring(ServiceLocator.Current.GetService<Managers.Locations.Interfaces.ILocationManager>().GetUsersApplicationDataLocation().Length);
            }

            // A private part of zero gives a three-part Major.Minor.Build version, and any other
            // value gives four parts. The space before the suffix is trimmed when the suffix is
            // empty, so no trailing blank remains.
            if (versionInfo.FilePrivatePart == 0)
            {
                return (versionInfo.FileMajorPart.ToString() + "." + versionInfo.FileMinorPart.ToString() + "." + versionInfo.FileBuildPart.ToString() + " " + currentBranch).TrimEnd(' ');
            }
            else
            {
                return (versionInfo.FileMajorPart.ToString() + "." + versionInfo.FileMinorPart.ToString() + "." + versionInfo.FileBuildPart.ToString() + "." + versionInfo.FilePrivatePart.ToString() + " " + currentBranch).TrimEnd(' ');
            }
        }

        public string GetCopyright()
        {
            return LanguageManager["Copyright"];
        }
    }
}
