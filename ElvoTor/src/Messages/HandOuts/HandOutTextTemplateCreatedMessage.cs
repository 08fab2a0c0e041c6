/*
 * Carries the created hand-out text template, which uses the HandOutInTextTemplate type shared
 * with hand-ins. It is set once by the constructor.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.HandOuts
{
    public class HandOutTextTemplateCreatedMessage : MessageBase
    {
        public HandOutTextTemplateCreatedMessage(HandOutInTextTemplate handOutTextTemplate)
        {
            HandOutTextTemplate = handOutTextTemplate;
        }

        public HandOutInTextTemplate HandOutTextTemplate { get; private set; }
    }
}
