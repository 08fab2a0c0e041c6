/*
 * Describes one parsed language file line: its kind, plus the fields that kind fills (the three
 * Data fields for the info line, Group for a group line, TextID and TextValue for a text line).
 */
using ElvoTor.Managers.Languages.Types;

namespace ElvoTor.Managers.Languages.DataModel
{
    public class LanguageLineInformation
    {
        public LanguageLineType LineType { get; set; }
        public string DataLanguage { get; set; }
        public string DataLanguageName { get; set; }
        public string DataLanguageEnglishName { get; set; }
        public string Group { get; set; }
        public string TextID { get; set; }
        public string TextValue { get; set; }
    }
}
