/*
 * Carries one C-key marking string; its internal setter allows changes only from within this
 * assembly.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.CKey
{
    public class ImportingSystemCKeyMarkingParameter : ParameterBase
    {
        public ImportingSystemCKeyMarkingParameter(string cKeyMarking)
        {
            CKeyMarking = cKeyMarking;
        }

        public string CKeyMarking { get; internal set; }
    }
}
