/*
 * Cancellable event data that adds an OK flag, which starts false, alongside Cancel.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments
{
    public class SGUFIRequestedEventArgs : SGUFICancellableEventArgs
    {
        public SGUFIRequestedEventArgs() : base()
        {
            OK = false;
        }

        public bool OK { get; set; }
    }
}
