/*
 * Carries the selected hand-out text template, which uses the HandOutInTextTemplate type shared
 * with hand-ins. It is set once by the constructor.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.HandOuts
{
    public class HandOutTextTemplateSelectedMessage : MessageBase
    {
        public HandOutTextTemplateSelectedMessage(HandOutInTextTemplate handOutTextTemplate)
        {
            HandOutTextTemplate = handOutTextTemplate;
        }

        public HandOutInTextTemplate HandOutTextTemplate { get; private set; }
    }
}
