namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// Keys the remote controller reports as revalidated, read under one transaction ID that the
    /// confirm call takes back.
    /// </summary>
    public class RevalidatedKeysControllerInformation
    {
        public string TransactionID { get; set; }

        public RevalidatedKey[] RevalidatedKeys { get; set; }
    }
}
