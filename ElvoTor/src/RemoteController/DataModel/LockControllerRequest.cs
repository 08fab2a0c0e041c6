namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// Request to lock the remote controller (or a wall PD) to one locking system.
    /// </summary>
    public class LockControllerRequest
    {
        public LockControllerRequest()
        {
        }

        public LockControllerRequest(byte magicKey, string systemSID)
        {
            MagicKey = magicKey;
            SystemSID = systemSID;
        }

        public byte MagicKey { get; set; }

        public string SystemSID { get; set; }
    }
}
