namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // Stand-in: the users transceiver reads its texts through a string table the first commit
    // does not hold. This decodes nothing; it returns the number it is given, as text.
    internal static class StringTable
    {
        public static string Get(int id)
        {
            return id.ToString();
        }
    }
}
