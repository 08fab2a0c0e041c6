/*
 * Pairs an ElectronicKey with a CLIQAPICOptions value in one ParameterBase object, storing both
 * exactly as the constructor receives them.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.AuditTrail
{
    public class SetupSwitchKeyAuditTrailParameter : ParameterBase
    {
        public SetupSwitchKeyAuditTrailParameter(ElectronicKey electronicKey, CLIQAPICOptions cOptions)
        {
            ElectronicKey = electronicKey;
            COptions = cOptions;
        }

        public ElectronicKey ElectronicKey { get; internal set; }
        /// <summary>
        /// Both setters are internal, so only this assembly can replace either value.
        /// </summary>
        public CLIQAPICOptions COptions { get; internal set; }
    }
}
