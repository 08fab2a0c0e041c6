/*
 * Post-read hook that receives the import context, a section data instance and an index that
 * defaults to zero.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel;

namespace ElvoTor.FileFormats.SGUFIEngine.Interfaces
{
    public interface ISGUFISectionPostReader
    {
        void PostRead(SGUFIImportContext importContext, object dataClassInstance, int index = 0);
    }
}
