/*
 * Pairs a PIN held as a ProtectedString with a plain C-key marking string; both are stored as
 * passed and have internal setters.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Utils.Security;

namespace ElvoTor.Parameters.CKey
{
    public class ResetCKeyPINInsertedParameter : ParameterBase
    {
        public ResetCKeyPINInsertedParameter(ProtectedString pin, string cKeyMarking)
        {
            PIN = pin;
            CKeyMarking = cKeyMarking;
        }

        public ProtectedString PIN { get; internal set; }
        public string CKeyMarking { get; internal set; }
    }
}
