/*
 * Wraps one ControllerSoftwareUpdateResult in a ParameterBase. The private setter means only the
 * constructor assigns Result, so the property keeps that value for the object's life.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.RemoteController.DataModel;

namespace ElvoTor.Parameters.Remote
{
    public class UpdateControllerSoftwareResultParameter : ParameterBase
    {
        private ControllerSoftwareUpdateResult _Result;

        public ControllerSoftwareUpdateResult Result
        {
            get { return _Result; }
            private set { _Result = value; }
        }

        public UpdateControllerSoftwareResultParameter(ControllerSoftwareUpdateResult result)
        {
            Result = result;
        }
    }
}
