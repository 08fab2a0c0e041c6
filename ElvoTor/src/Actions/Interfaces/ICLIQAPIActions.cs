/*
 * Declares low-level checks on the element inserted in a port: reading its identity, comparing it
 * with expected values, testing its key role, and writing a new PIN as a ProtectedString.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Types.CLIQ;
using ElvoTor.Utils.Security;

namespace ElvoTor.Actions.Interfaces
{
    public interface ICLIQAPIActions
    {
        CLIQAPIElementIdentity GetElementIdentity(CLIQAPIPDPort pdPort);
        /// <summary>
        /// Compares the inserted element with company, mks, fCode, group and uid. It returns a
        /// SameElementInsertedResult rather than a bool.
        /// </summary>
        SameElementInsertedResult IsSameElementInserted(CLIQAPIPDPort pdPort, CLIQAPIAACompany aaCompany, string mks, CLIQAPIFCode fCode,int group, int uid);
        bool IsCKeyInserted(CLIQAPIPDPort pdPort);
        bool IsMasterOrSubMasterCKeyInserted(CLIQAPIPDPort pdPort);
        bool IsMasterCKeyInserted(CLIQAPIPDPort pdPort);        
        bool SetPIN(CLIQAPIPDPort pdPort, ProtectedString newPIN);
        bool CheckIfCKeyInserted(CLIQAPIPDPort pdPort, CKey cKey);
        bool IsSubMasterCKeyInserted(CLIQAPIPDPort pdPort);
        /// <summary>
        /// silentMode has no default, so every caller must choose it.
        /// </summary>
        bool CheckIfElectronicKeyInserted(CLIQAPIPDPort pdPort, ElectronicKey electronicKey, bool silentMode);
    }
}
