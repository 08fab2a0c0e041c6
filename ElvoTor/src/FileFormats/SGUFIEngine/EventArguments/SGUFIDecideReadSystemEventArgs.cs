/*
 * Event data raised before a system is read, carrying its table-of-systems entry; Read starts true
 * and System has a public setter.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel;

namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments
{
    public class SGUFIDecideReadSystemEventArgs : SGUFIReadableEventArgs
    {
        public SGUFIDecideReadSystemEventArgs(SGUFITableOfSystemsItem system) : base()
        {
            System = system;
        }

        public SGUFITableOfSystemsItem System { get; set; }
    }
}
