namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Resolves field aliases of the form "CM:DBF:&lt;table code&gt;_&lt;column&gt;" (for example
    /// "CM:DBF:CY_Name") to the column name that follows the table code ("Name").
    /// </summary>
    public static class StaticConfiguration
    {
        public static string FieldAlias(string alias)
        {
            return alias.Substring(alias.IndexOf('_') + 1);
        }
    }
}
