/*
 * Holds the view name and the prompt flag that CloseViewCommand reads; both are fixed at
 * construction because the setters are private.
 */
using ElvoTor.Context;

namespace ElvoTor.Managers.Views.Commands.CommandsParameters
{
    public class CloseViewCommandParams
    {
        private string _ViewName;
        private bool _ShowUnsavedInfoMessage;

        /// <summary>
        /// The single-argument form never asks for confirmation.
        /// </summary>
        public CloseViewCommandParams(string viewName)
        {
            ViewName = viewName;
            ShowUnsavedInfoMessage = false;
        }

        public CloseViewCommandParams(string viewName, bool showUnsavedInfoMessage)
        {
            ViewName = viewName;

            // Read-only program mode overrides the caller: (name, true) still yields
            // ShowUnsavedInfoMessage false, so closing skips the prompt.
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                ShowUnsavedInfoMessage = false;
                return;
            }

            ShowUnsavedInfoMessage = showUnsavedInfoMessage;
        }

        public string ViewName
        {
            get
            {
                return _ViewName;
            }

            private set
            {
                _ViewName = value;
            }
        }

        public bool ShowUnsavedInfoMessage
        {
            get
            {
                return _ShowUnsavedInfoMessage;
            }

            private set
            {
                _ShowUnsavedInfoMessage = value;
            }
        }
    }
}
