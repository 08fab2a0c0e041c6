using System.Collections.Generic;

namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// Keys the remote controller reported as revalidated, as a list, with the transaction ID
    /// that the confirm call takes back.
    /// </summary>
    public class RevalidatedKeysInformation
    {
        public string TransactionID { get; set; }

        public List<RevalidatedKey> RevalidatedKeys { get; set; }
    }
}
