// Stand-in for the Telerik editor key event: only the members this project calls.
using System;
using System.Windows.Input;

namespace Telerik.Windows.Documents
{
    public class PreviewEditorKeyEventArgs : EventArgs
    {
        public PreviewEditorKeyEventArgs(KeyEventArgs originalArgs)
        {
            OriginalArgs = originalArgs;
        }

        public KeyEventArgs OriginalArgs { get; }

        public Key Key => OriginalArgs.Key;

        /// <summary>
        /// Set by a handler to keep the editor from acting on the key.
        /// </summary>
        public bool SuppressDefaultAction { get; set; }
    }
}
