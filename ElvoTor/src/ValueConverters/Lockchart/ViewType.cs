namespace ElvoTor.ValueConverters.Lockchart
{
    /// <summary>
    /// View IDs the lockchart converters look for; each is its own name.
    /// </summary>
    public static class ViewType
    {
        public const string KeychartEditor_KeyList = nameof(KeychartEditor_KeyList);
    }
}
