namespace ElvoTor.Managers.Database.DBProcedures.ProcedureArguments
{
    /// <summary>
    /// Parameter names of the stored procedure GetCKeyTasksBySystem.
    /// </summary>
    public static class GetCKeyTasksBySystemArguments
    {
        public const string IDSystemArgument = "@IDSystem";
    }

    /// <summary>
    /// Parameter names of the stored procedure GetCKeyTasksByJob.
    /// </summary>
    public static class GetCKeyTasksByJobArguments
    {
        public const string IDSystemArgument = "@IDSystem";
        public const string IDJobArgument = "@IDJob";
    }

    /// <summary>
    /// Parameter names of the stored procedure CreateCKeyTask.
    /// </summary>
    public static class CreateCKeyTaskArguments
    {
        public const string IDSystemArgument = "@IDSystem";
        public const string IDJobArgument = "@IDJob";
        public const string TaskMarkArgument = "@TaskMark";
    }

    /// <summary>
    /// Parameter names of the stored procedure DeleteCKeyTasksByJob.
    /// </summary>
    public static class DeleteCKeyTasksByJobArguments
    {
        public const string IDSystemArgument = "@IDSystem";
        public const string IDJobArgument = "@IDJob";
    }

    /// <summary>
    /// Parameter names of the stored procedure DeleteCKeyTasksBySystem.
    /// </summary>
    public static class DeleteCKeyTasksBySystemArguments
    {
        public const string IDSystemArgument = "@IDSystem";
    }
}
