/*
 * Carries a language's ID and names without its texts, and gets the language's flag image from the
 * running WPF application's resources.
 */
using System.Windows;
using System.Windows.Media;

namespace ElvoTor.Managers.Languages.DataModel
{
    public class LanguageHeaderInformation
    {
        public string LanguageID { get; set; }
        public string LanguageName { get; set; }
        public string LanguageEnglishName { get; set; }
        public ImageSource LanguageFlag
        {
            get
            {
                // Example: ID "en" looks up the resource key "flag_en". If no resource has that
                // key, FindResource throws; a resource of another type gives null.
                return Application.Current.FindResource($"flag_{LanguageID}") as ImageSource;
            }
        }
    }
}
