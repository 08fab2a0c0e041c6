namespace ElvoTor.FileFormats.XML.Types
{
    /// <summary>
    /// Values of the element attribute of a key handover history entry, as the export writes them.
    /// </summary>
    public static class XMLKeyHandOutElement
    {
        public const string ElectronicKey = "Electronic";
        public const string MechanicalKey = "Mechanical";
    }
}
