/*
 * Adds no fields to ParameterBase; the parameterless constructor sets nothing.
 */
using ElvoTor.Managers.Parameters.DataModel;


namespace ElvoTor.Parameters.AuditTrail
{
    public class ReadKeyAuditTrailSuccessParameter : ParameterBase
    {


        public ReadKeyAuditTrailSuccessParameter()
        {


        }
    }
}
