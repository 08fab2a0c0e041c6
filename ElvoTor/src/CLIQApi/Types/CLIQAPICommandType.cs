namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Command codes of the frames of a remote PD session; they match the codes of the same
    /// commands sent to a key directly.
    /// </summary>
    public enum CLIQAPICommandType : byte
    {
        CLIQAPI_PD_COMMAND_SET_VALID_PERIOD = 0x41,
        CLIQAPI_PD_COMMAND_SET_STANDARD_SCHEDULE = 0x42,
        CLIQAPI_PD_COMMAND_ADD_CYLINDER_TO_LOAL = 0x52,
        CLIQAPI_PD_COMMAND_CLOSE_SESSION = 0xA4
    }
}
