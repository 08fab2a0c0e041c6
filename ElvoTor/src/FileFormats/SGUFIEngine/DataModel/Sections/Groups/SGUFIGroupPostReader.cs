/*
 * Post reader for the Groups section type that appends each read group object to
 * importContext.Data.Groups; because the object is typed dynamic, the Add call is bound at run
 * time.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups
{
    [SGUFISectionPostReaderClass(SGUFISectionType.Groups)]
    public class SGUFIGroupPostReader : ISGUFISectionPostReader
    {
        public SGUFIGroupPostReader()
        {
        }
        public void PostRead(SGUFIImportContext importContext, dynamic groupData, int index)
        {            
            importContext.Data.Groups.Add(groupData);
        }
    }
}
