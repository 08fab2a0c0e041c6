namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// Status of one job held by the remote controller.
    /// </summary>
    public class ControllerJobStatusInformation
    {
        public int IDJob { get; set; }

        public ControllerJobStatus Status { get; set; }
    }
}
