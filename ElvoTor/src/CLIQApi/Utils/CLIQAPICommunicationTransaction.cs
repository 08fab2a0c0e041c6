using System;
using System.Threading;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Marks a run of device commands that belong together (using block). While one is open,
    /// InTransaction is true and the key detector leaves the PD alone. Transactions may nest.
    /// </summary>
    public class CLIQAPICommunicationTransaction : IDisposable
    {
        private static int openTransactions;

        public static bool InTransaction
        {
            get { return openTransactions > 0; }
        }

        public CLIQAPICommunicationTransaction()
        {
            Interlocked.Increment(ref openTransactions);
        }

        public void Dispose()
        {
            Interlocked.Decrement(ref openTransactions);
        }
    }
}
