/*
 * Holds one success flag, DoneOK, whose public setter allows changes after construction.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.DST
{
    public class UpdateDSTResultParameter : ParameterBase
    {
        public UpdateDSTResultParameter(bool doneOK)
        {
            DoneOK = doneOK;
        }

        public bool DoneOK { get; set; }
    }
}
