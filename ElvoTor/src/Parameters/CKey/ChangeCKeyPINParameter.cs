/*
 * Groups a CKey with the current, new and confirmed PIN values, each held as a ProtectedString.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Utils.Security;


namespace ElvoTor.Parameters.CKey
{
    public class ChangeCKeyPINParameter : ParameterBase
    {
        public ChangeCKeyPINParameter(DataModel.CKey ckey, ProtectedString currentPIN, ProtectedString newPIN, ProtectedString confirmedPIN)
        {
            CKey = ckey;
            CurrentPIN = currentPIN;
            NewPIN = newPIN;
            ConfirmedPIN = confirmedPIN;
        }

        /// <summary>
        /// The type is written as DataModel.CKey because inside this namespace a bare CKey would
        /// resolve to the namespace ElvoTor.Parameters.CKey.
        /// </summary>
        public DataModel.CKey CKey { get; internal set; }
        public ProtectedString CurrentPIN { get; internal set; }
        public ProtectedString NewPIN { get; internal set; }
        /// <summary>
        /// NewPIN and ConfirmedPIN are stored separately; nothing here compares them.
        /// </summary>
        public ProtectedString ConfirmedPIN { get; internal set; }
    }
}
