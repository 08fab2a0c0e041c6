// Stand-in for the Telerik rich text box command events: only the types this project names.
using System;

namespace Telerik.Windows.Documents.RichTextBoxCommands
{
    public class StylePropertyChangedEventArgs<T> : EventArgs
    {
    }
}
