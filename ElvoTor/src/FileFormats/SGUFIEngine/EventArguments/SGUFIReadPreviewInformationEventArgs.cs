/*
 * Cancellable event data carrying an SGUFIPreviewInformationStandard object, which only the
 * constructor sets. The inherited Cancel flag starts false, so the step is not cancelled unless a
 * handler sets it.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments
{
    public class SGUFIReadPreviewInformationEventArgs : SGUFICancellableEventArgs
    {
        public SGUFIReadPreviewInformationEventArgs(SGUFIPreviewInformationStandard previewInformation) : base()
        {
            PreviewInformation = previewInformation;
        }

        public SGUFIPreviewInformationStandard PreviewInformation { get; private set; }
    }
}
