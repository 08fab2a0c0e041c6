/*
 * Defines three parameter classes for text templates: the first carries a
 * HandOutInTextTemplateType, and the other two each wrap an element typed as object. The two card
 * classes have the same shape but are distinct types, so code can tell them apart by type alone.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Configuration;

namespace ElvoTor.Parameters.HandOutInTextTemplates
{
    public class ShowSelectHandOutInTextTemplateParameter : ParameterBase
    {
        public ShowSelectHandOutInTextTemplateParameter(HandOutInTextTemplateType templateType)
        {
            TemplateType = templateType;
        }

        public HandOutInTextTemplateType TemplateType { get; internal set; }
    }

    /// <summary>
    /// Element is typed as object, so the receiver must cast it; its setter is internal.
    /// </summary>
    public class ShowNewHandInTextTemplateCardParameter : ParameterBase
    {
        public ShowNewHandInTextTemplateCardParameter(object element)
        {
            Element = element;
        }

        public object Element { get; internal set; }
    }

    public class ShowNewHandOutTextTemplateCardParameter : ParameterBase
    {
        public ShowNewHandOutTextTemplateCardParameter(object element)
        {
            Element = element;
        }

        public object Element { get; internal set; }
    }
}
