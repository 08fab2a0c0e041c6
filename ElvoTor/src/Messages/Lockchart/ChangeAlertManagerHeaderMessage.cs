/*
 * Carries header text for an alert manager; the constructor's message argument becomes
 * AlertHeader.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    public class ChangeAlertManagerHeaderMessage : MessageBase
    {
        public ChangeAlertManagerHeaderMessage(string message) : base()
        {
            AlertHeader = message;
        }

        #region Properties

        /// <summary>
        /// Because the setter is public, any holder can change the text after construction.
        /// </summary>
        public string AlertHeader { get; set; }

        #endregion Properties
    }
}
