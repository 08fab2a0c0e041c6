// Parameter names and the default supervisor credentials that the DB updates 421, 457 and 458 use.
namespace ElvoTor.Managers.DBUpdates.Utils
{
    public static class CodeIdentifiers
    {
        public const string FIELD_ID = "@ID";
        public const string FIELD_IDSYSTEM = "@IDSystem";
        public const string FIELD_IDCKEY = "@IDCKey";
        public const string FIELD_TEMPLATETEXT = "@TemplateText";
        public const string FIELD_HANDOUTTEXT = "@HandOutText";
        public const string FIELD_HANDINTEXT = "@HandInText";
        public const string ADMINISTRATORUSERNAME = nameof(ADMINISTRATORUSERNAME);
        public const string ADMINISTRATORPASSWORD = "root";
    }
}
