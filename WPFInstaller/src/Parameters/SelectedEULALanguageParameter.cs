/*
 * Parameter object holding a selected language string exactly as given, with no check for null or
 * empty. The public setter lets receivers replace the value later.
 */
using WPFInstaller.Managers.Parameters.DataModel;

namespace WPFInstaller.Parameters
{
    public class SelectedEULALanguageParameter : ParameterBase
    {
        #region Constructors

        public SelectedEULALanguageParameter(string selectedLanguage)
        {
            SelectedLanguage = selectedLanguage;
        }

        #endregion Constructors

        #region Public Properties

        public string SelectedLanguage { get; set; }
        #endregion Public Properties
    }
}
