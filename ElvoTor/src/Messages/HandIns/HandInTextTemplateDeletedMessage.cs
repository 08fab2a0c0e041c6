/*
 * Carries the deleted hand-in text template, which uses the HandOutInTextTemplate type shared with
 * hand-outs. It is set once by the constructor.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.HandIns
{
    public class HandInTextTemplateDeletedMessage : MessageBase
    {
        public HandInTextTemplateDeletedMessage(HandOutInTextTemplate handInTextTemplate)
        {
            HandInTextTemplate = handInTextTemplate;
        }

        public HandOutInTextTemplate HandInTextTemplate { get; private set; }
    }
}
