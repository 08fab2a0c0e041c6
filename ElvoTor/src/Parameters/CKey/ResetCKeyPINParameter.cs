/*
 * Groups a CKey with a PUK and the new and confirmed PIN values, each secret held as a
 * ProtectedString.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Utils.Security;


namespace ElvoTor.Parameters.CKey
{
    public class ResetCKeyPINParameter : ParameterBase
    {
        public ResetCKeyPINParameter(DataModel.CKey ckey, ProtectedString puk, ProtectedString newPIN, ProtectedString confirmedPIN)
        {
            CKey = ckey;
            PUK = puk;
            NewPIN = newPIN;
            ConfirmedPIN = confirmedPIN;
        }

        /// <summary>
        /// Written as DataModel.CKey because a bare CKey would name the enclosing namespace here.
        /// </summary>
        public DataModel.CKey CKey { get; internal set; }
        public ProtectedString PUK { get; internal set; }
        public ProtectedString NewPIN { get; internal set; }
        /// <summary>
        /// Nothing here checks that NewPIN and ConfirmedPIN match.
        /// </summary>
        public ProtectedString ConfirmedPIN { get; internal set; }
    }
}
