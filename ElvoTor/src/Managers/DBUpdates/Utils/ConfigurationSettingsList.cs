// Parameter names that the DB updates pass to the hand out/in text template SQL.
using ElvoTor.Managers.Database.DBFieldNames;

namespace ElvoTor.Managers.DBUpdates.Utils
{
    public static class ConfigurationSettingsList
    {
        public static class FILE_GENERATION
        {
            public const string HANDOUT_IN_TEXT_TEMPLATE_NAME = HandOutInTextTemplatesFieldNames.NAME;
            public const string HANDOUT_IN_TEXT_TEMPLATE_TYPE = "@templateType";
            public const string HANDOUT_IN_TEXT_TEMPLATE_DATA = HandOutInTextTemplatesFieldNames.TEMPLATESTRING;
        }
    }
}
