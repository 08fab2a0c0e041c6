/*
 * Wraps an element typed as object, so a reader must cast it to the type it expects.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Events
{
    public class ShowEventLogsParameter : ParameterBase
    {
        public ShowEventLogsParameter(object element)
        {
            Element = element;
        }

        public object Element { get; internal set; }
    }
}
