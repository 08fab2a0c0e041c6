/*
 * Section data classes fill themselves from a stream reader, given the SGUFI version being read.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.Utils.IO;


namespace ElvoTor.FileFormats.SGUFIEngine.Interfaces
{
    public interface ISGUFISectionData
    {
        void Read(ICustomStreamReader reader, SGUFIVersion version);
    }
}
