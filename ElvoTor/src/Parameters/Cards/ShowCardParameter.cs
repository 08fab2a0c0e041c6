/*
 * Wraps any object as an untyped Element, so readers must cast it back to its real type.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cards
{
    public class ShowCardParameter : ParameterBase
    {
        public ShowCardParameter(object element)
        {
            Element = element;   
        }

        public object Element { get; internal set; }
    }
}
