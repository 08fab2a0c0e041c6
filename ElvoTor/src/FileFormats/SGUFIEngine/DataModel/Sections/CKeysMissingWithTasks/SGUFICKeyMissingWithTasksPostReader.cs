/*
 * Stores each decoded CKeysMissingWithTasks section in the import context. PostRead casts the
 * section object to the 1.0 data class and adds it to Data.CKeysMissingWithTasks through AddSafe.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.Extensions;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeysMissingWithTasks
{

    [SGUFISectionPostReaderClass(SGUFISectionType.CKeysMissingWithTasks)]
    public class SGUFICKeyMissingWithTasksPostReader : ISGUFISectionPostReader
    {

        public SGUFICKeyMissingWithTasksPostReader() { } 

        public void PostRead(SGUFIImportContext importContext, dynamic cKeyMissingWithTasksData, int index)
        {
            // The explicit cast of the dynamic argument is checked at run time. An object that is
            // neither SGUFISectionCKeyMissingWithTasks_1_0 nor a subclass of it throws here,
            // before AddSafe is reached.
            importContext.Data.CKeysMissingWithTasks.AddSafe((SGUFISectionCKeyMissingWithTasks_1_0)cKeyMissingWithTasksData);
        }

    }

}
