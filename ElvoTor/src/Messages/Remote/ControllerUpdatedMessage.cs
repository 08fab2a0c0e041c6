/*
 * Carries the updated Controller; a private setter fixes the reference at construction.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Remote
{
    public class ControllerUpdatedMessage : MessageBase
    {
        public ControllerUpdatedMessage(Controller controller) : base()
        {
            Controller = controller;
        }

        #region Properties

        public Controller Controller { get; private set; }

        #endregion Properties
    }
}
