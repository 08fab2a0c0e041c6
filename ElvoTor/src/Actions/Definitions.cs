namespace ElvoTor.Actions
{
    /// <summary>
    /// Separators used when building the command payload of remote jobs.
    /// </summary>
    public static class Definitions
    {
        public const string CommandSeparator = "|";
    }
}
