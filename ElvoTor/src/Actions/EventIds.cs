namespace ElvoTor.Actions
{
    /// <summary>
    /// Remote log entries written by ControllerActions; each holds its own name.
    /// </summary>
    public static class EventIds
    {
        public static class Remote
        {
            public static class Common
            {
                public const string GetResultOperationResult = nameof(GetResultOperationResult);
            }

            public static class Controller
            {
                public const string GetResultOperations = nameof(GetResultOperations);
            }
        }
    }
}
