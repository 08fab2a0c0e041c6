/*
 * Appends each decoded section object for SGUFISectionType.TaskList to
 * importContext.Data.TaskLists; the class attribute ties the post-reader to that type.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;


namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.PreviousTaskList
{
    [SGUFISectionPostReaderClass(SGUFISectionType.TaskList)]
    public class SGUFITaskListPostReader : ISGUFISectionPostReader
    {
        public SGUFITaskListPostReader()
        {
            // Nothing to do
        }

        public void PostRead(SGUFIImportContext importContext, object taskListData, int index)
        {
            // The dynamic cast lets Add take the object as its runtime type.
            importContext.Data.TaskLists.Add((dynamic)taskListData);
        }
    }
}
