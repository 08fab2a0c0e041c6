/*
 * Declares the SGUFI file engine. Callers subscribe to its events, which carry header, creator,
 * target and preview information, password checks, comments, section and system read decisions,
 * record and system reads, the system list and general trick resolution, and then they call a
 * parse method. For the system-number calls, the ELS variant returns a single string, while the
 * A2B variant returns a collection of strings.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.EventArguments;
using ElvoTor.Utils.IO;
using System.Collections.ObjectModel;

namespace ElvoTor.FileFormats.SGUFIEngine.Interfaces
{
    public interface ISGUFI
    {
        event SGUFIReadHeaderEventHandler ReadHeaderEvent;
        event SGUFIReadCreatorInformationEventHandler ReadCreatorInformationEvent;
        event SGUFIReadTargetInformationEventHandler ReadTargetInformationEvent;
        event SGUFIReadPreviewInformationEventHandler ReadPreviewInformationEvent;
        event SGUFICheckPasswordEventHandler CheckPasswordEvent;
        event SGUFIShowCommentEventHandler ShowCommentEvent;
        event SGUFIDecideReadSectionEventHandler DecideReadSectionEvent;
        event SGUFIRecordReadEventHandler RecordReadEvent;
        event SGUFIDecideReadSystemEventHandler DecideReadSystemEvent;
        event SGUFIReadSystemEventHandler ReadSystemEvent;
        event SGUFISystemListReadEventHandler SystemListReadEvent;
        event SGUFIResolveTrickEventHandler ResolveGeneralTrickEvent;

        SGUFIImportContext ParsetELSFile(string filePath);
        SGUFIImportContext ParsetA2BFile(string filePath);

        string ParsetSystemNumberFromELSFile(string filePath);
        ObservableCollection<string> ParsetSystemNumbersFromA2BFile(string filePath);
    }
}
