namespace ElvoTor.CLIQApi.Enums
{
    /// <summary>
    /// Task type byte that follows the task mark in a CKey task frame.
    /// </summary>
    public enum CLIQAPIFuncCodeRemote : byte
    {
        CKEY_TASK = 0x04
    }

    /// <summary>
    /// What the CKey does at the cylinder: the code of the command it sends there.
    /// </summary>
    public enum CLIQAPIFuncCodeLocal : byte
    {
        CKEY_TASK_READ_FIRMWARE_VERSION = 0x04,
        CKEY_TASK_VERIFY_FIRMWARE = 0x17,
        CKEY_TASK_READ_CYLINDER_AUDITS = 0x37,
        CKEY_TASK_READ_C_OPTIONS = 0x39,
        CKEY_TASK_WRITE_C_OPTIONS = 0x3A,
        CKEY_TASK_READ_CYLINDER_LIST_SIZES = 0x3B
    }

    /// <summary>
    /// Command codes of the queries sent to the PD.
    /// </summary>
    public enum CLIQAPIQuerisFuncCode : byte
    {
        /// <summary>
        /// 'J': write a task to the CKey.
        /// </summary>
        CMD_QUERY_CKRF_WRADIO = 0x4A
    }
}
