namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// A software file sent to the remote controller: name, original size, Base64 content and the
    /// SHA-256 hash of the raw content.
    /// </summary>
    public class ControllerSoftwareFileInfo
    {
        public string Filename { get; set; }

        public int OriginalSize { get; set; }

        public string Content { get; set; }

        public byte[] FileHash { get; set; }
    }
}
