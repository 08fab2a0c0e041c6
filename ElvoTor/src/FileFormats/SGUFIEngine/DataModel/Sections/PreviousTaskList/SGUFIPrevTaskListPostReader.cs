using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.RemotePDs;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.PreviousTaskList
{
    /// <summary>
    /// Class implementation for post read actions for the PreviousTaskList section.
    /// This class registers itself for post read actions and is used by the
    /// <see cref="SGUFIReadController"/>.
    /// </summary>
    [SGUFISectionPostReaderClass(SGUFISectionType.PreviousTaskList)]
    public class SGUFIPrevTaskListPostReader : ISGUFISectionPostReader
    {
        /// <summary>
        /// Holds a SGUF previous task list post read implementation class
        /// </summary>
        public SGUFIPrevTaskListPostReader()
        {
        }

        /// <summary>
        /// SGUF previous task list post read implementation function
        /// </summary>
        public void PostRead(SGUFIImportContext importContext, object prevTaskListData, int index)
        {
            // Same as the remote PD post reader: dynamic resolves Add at run time, so a record
            // that does not match the element type of PreviousTaskLists fails only when it is
            // added.
            importContext.Data.PreviousTaskLists.Add((dynamic)prevTaskListData);
        }
    }
}
