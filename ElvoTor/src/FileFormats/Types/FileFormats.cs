namespace ElvoTor.FileFormats.Types
{
    /// <summary>
    /// Enumerates the kind of data that could not be imported for an element
    /// </summary>
    public enum FileFormatsImportIssueElementType
    {
        /// <summary>
        /// Identifies which kind of element an import issue refers to. None is the default value.
        /// </summary>
        None,
        CKey,
        Cylinder,
        ElectronicKey,
        KeyGroup,
        Person,
        RemotePD,
        Firmware,
        KeyLine,
        Access,
        HandOut
    }

    /// <summary>
    /// Enumerates the reason of an import issue
    /// </summary>
    public enum FileFormatsImportIssueReason
    {
        /// <summary>
        /// Gives the cause of an import issue, most often a referenced element that could not be
        /// found.
        /// </summary>
        None,
        WrongValue,
        CannotFindFirmware,
        CannotFindElectronicProduct,
        CannotFindKeyLine,
        E1KeyValidityFromTo,
        CannotFindPerson,
        CannotFindElectronicKey,
        CannotFindMechanicalKey,
        CannotFindKeyGroup
    }

    /// <summary>
    /// Enumerates the kind of data that could not be imported for an element
    /// </summary>
    public enum FileFormatsImportIssueType
    {
        /// <summary>
        /// Says whether the element was dropped entirely or kept with a shortened field.
        /// </summary>
        None,
        ElementSkipped,
        FieldTruncated
    }
}
