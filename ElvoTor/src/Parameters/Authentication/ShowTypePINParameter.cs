/*
 * Carries an MKS string, a C-key marking and type, and an approver flag; private setters fix all
 * four at construction.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Authentication
{
    public class ShowTypePINParameter : ParameterBase
    {
        public ShowTypePINParameter(string mks, bool isApproverCKey, string cKeyMarking, string cKeyType)
        {
            MKS = mks;
            IsApproverCkey = isApproverCKey;
            CKeyMarking = cKeyMarking;
            CKeyType = cKeyType;
        }

        public string MKS { get; private set; }
        public string CKeyMarking { get; private set; }
        public string CKeyType { get; private set; }
        /// <summary>
        /// The property is spelled IsApproverCkey with a lower-case k, unlike the constructor
        /// argument isApproverCKey.
        /// </summary>
        public bool IsApproverCkey { get; private set; }
    }
}
