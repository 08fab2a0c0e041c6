namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// Software version reported by the remote controller, as major and minor number.
    /// </summary>
    public class ControllerVersion
    {
        public int MajorVersion { get; set; }

        public int MinorVersion { get; set; }
    }
}
