namespace ElvoTor.Managers.Database.DBFieldNames
{
    /// <summary>
    /// Parameter names of the hand out/in text templates.
    /// </summary>
    public static class HandOutInTextTemplatesFieldNames
    {
        public const string NAME = "@name";
        public const string TEMPLATESTRING = "@templateText";
    }
}
