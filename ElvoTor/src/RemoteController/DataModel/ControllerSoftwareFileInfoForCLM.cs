namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// A file received from the remote controller (e.g. its logs), with Base64 content.
    /// </summary>
    public class ControllerSoftwareFileInfoForCLM
    {
        public string Filename { get; set; }

        public string FileContent { get; set; }
    }
}
