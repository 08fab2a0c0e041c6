namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// One page of the certificates of a wall PD; SeqNo is where the next page starts.
    /// </summary>
    public class GetWallPDCertificatesResult
    {
        public int SeqNo { get; set; }

        public string[] Certificates { get; set; }
    }
}
