namespace ElvoTor.Managers.Database.DBProcedures.ProcedureArguments
{
    /// <summary>
    /// Parameter names of the stored procedure GetEncryptedFirmwaresBySystem.
    /// </summary>
    public static class GetEncryptedFirmwaresBySystemArguments
    {
        public const string IDSystemArgument = "@IDSystem";
    }

    /// <summary>
    /// Parameter names of the stored procedure CreateEncryptedFirmware.
    /// </summary>
    public static class CreateEncryptedFirmwareArguments
    {
        public const string IDSystemArgument = "@IDSystem";
        public const string TypeArgument = "@Type";
        public const string VersionMajorArgument = "@VersionMajor";
        public const string VersionMinorArgument = "@VersionMinor";
        public const string VersionStampArgument = "@VersionStamp";
        public const string FirmwareArgument = "@Firmware";
    }

    /// <summary>
    /// Parameter names of the stored procedure UpdateEncryptedFirmware.
    /// </summary>
    public static class UpdateEncryptedFirmwareArguments
    {
        public const string IDSystemArgument = "@IDSystem";
        public const string TypeArgument = "@Type";
        public const string VersionMajorArgument = "@VersionMajor";
        public const string VersionMinorArgument = "@VersionMinor";
        public const string VersionStampArgument = "@VersionStamp";
        public const string FirmwareArgument = "@Firmware";
    }

    /// <summary>
    /// Parameter names of the stored procedure DeleteEncryptedFirmwaresBySystem.
    /// </summary>
    public static class DeleteEncryptedFirmwaresBySystemArguments
    {
        public const string IDSystemArgument = "@IDSystem";
    }
}
