// Stand-in for the Telerik date and time picker's parse event arguments: the project only names
// the type, in its parse handlers.
using System;

namespace Telerik.Windows.Controls
{
    public class ParseDateTimeEventArgs : EventArgs
    {
    }
}
