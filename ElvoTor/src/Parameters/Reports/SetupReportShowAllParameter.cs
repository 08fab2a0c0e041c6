/*
 * Wraps a single ShowAll flag, and the internal setter lets code in the same assembly change it
 * after construction.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Reports
{
    public class SetupReportShowAllParameter : ParameterBase
    {
        public SetupReportShowAllParameter(bool showAll)
        {
            ShowAll = showAll;
        }

        public bool ShowAll { get; internal set; }
    }
}
