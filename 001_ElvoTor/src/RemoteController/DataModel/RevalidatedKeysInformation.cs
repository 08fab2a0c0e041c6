using System.Collections.Generic;

namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// The revalidated keys report of the controller as the actions hand it on: the transaction to
    /// confirm and the keys it holds.
    /// </summary>
    public class RevalidatedKeysInformation
    {
        public string TransactionID { get; set; }

        public List<RevalidatedKey> RevalidatedKeys { get; set; }
    }
}
