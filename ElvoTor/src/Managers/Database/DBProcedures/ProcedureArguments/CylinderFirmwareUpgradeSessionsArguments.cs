namespace ElvoTor.Managers.Database.DBProcedures.ProcedureArguments
{
    /// <summary>
    /// Parameter names of the stored procedure GetCylinderFirmwareUpgradeSessionsBySystem.
    /// </summary>
    public static class GetCylinderFirmwareUpgradeSessionsBySystemArguments
    {
        public const string IDSystemArgument = "@IDSystem";
    }

    /// <summary>
    /// Parameter names of the stored procedure GetCylinderFirmwareUpgradeSessionByID.
    /// </summary>
    public static class GetCylinderFirmwareUpgradeSessionByIDArguments
    {
        public const string IDSystemArgument = "@IDSystem";
        public const string IDSessionArgument = "@ID";
    }

    /// <summary>
    /// Parameter names of the stored procedure CreateCylinderFirmwareUpgradeSession.
    /// </summary>
    public static class CreateCylinderFirmwareUpgradeSessionArguments
    {
        public const string IDSystemArgument = "@IDSystem";
        public const string IDSessionArgument = "@ID";
        public const string IDCKeyArgument = "@IDCKey";
        public const string SessionDateTimeArgument = "@SessionDateTime";
    }

    /// <summary>
    /// Parameter names of the stored procedure DeleteCylinderFirmwareUpgradeSessionsBySystem.
    /// </summary>
    public static class DeleteCylinderFirmwareUpgradeSessionsBySystemArguments
    {
        public const string IDSystemArgument = "@IDSystem";
    }
}
