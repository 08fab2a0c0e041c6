/*
 * Immutable argument for CloseViewCommand that names the view to close and says whether to ask the
 * user for confirmation first.
 */
namespace WPFInstaller.Managers.Views.Commands.CommandsParameters 
{
    public class CloseViewCommandParams
    {
        #region Constructors
        
        /// <summary>
        /// The single-argument form closes without asking, because ShowUnsavedInfoMessage is set to
        /// false.
        /// </summary>
        public CloseViewCommandParams(string viewName) : base()
        {
            ViewName = viewName;
            ShowUnsavedInfoMessage = false;
        }

        public CloseViewCommandParams(string viewName, bool showUnsavedInfoMessage)
        {
            ViewName = viewName;
            ShowUnsavedInfoMessage = showUnsavedInfoMessage;
        }

        #endregion

        #region Properties

        private string _ViewName;
        /// <summary>
        /// Passed to the view manager's CloseView as the ID of the view to close.
        /// </summary>
        public string ViewName
        {
            get => _ViewName;
            private set => _ViewName = value;
        }

        private bool _ShowUnsavedInfoMessage;
        public bool ShowUnsavedInfoMessage
        {
            get => _ShowUnsavedInfoMessage;
            private set => _ShowUnsavedInfoMessage = value;
        }

        #endregion
    }
}
