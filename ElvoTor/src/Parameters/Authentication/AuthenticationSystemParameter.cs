/*
 * Carries a SystemData together with a flag that records whether the system was imported.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Authentication
{
    public class AuthenticationSystemParameter : ParameterBase
    {
        /// <summary>
        /// systemImported defaults to false, so a caller that passes only the system gets
        /// SystemImported = false.
        /// </summary>
        public AuthenticationSystemParameter(SystemData selectedSystem, bool systemImported = false)
        {
            SelectedSystem = selectedSystem;
            SystemImported = systemImported;
        }

        public SystemData SelectedSystem { get; set; }
        public bool SystemImported { get; set; }
    }
}
