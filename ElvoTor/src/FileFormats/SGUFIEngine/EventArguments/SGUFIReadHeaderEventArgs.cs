/*
 * Cancellable event data carrying a header object that only the constructor can set; Cancel starts
 * false.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel;

namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments
{
    public class SGUFIReadHeaderEventArgs : SGUFICancellableEventArgs
    {
        public SGUFIReadHeaderEventArgs(SGUFIHeader header) : base()
        {
            Header = header;
        }

        public SGUFIHeader Header { get; private set; }
    }
}
