/*
 * Has the same shape as ShowCardParameter: one untyped Element, stored as given, that readers must
 * cast back themselves.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Reports
{
    public class SetupReportOptionsParameter : ParameterBase
    {
        public SetupReportOptionsParameter(object element)
        {
            Element = element;   
        }

        public object Element { get; internal set; }
    }
}
