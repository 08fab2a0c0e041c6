/*
 * Exports one system, chosen by ID, to an XML file path and returns success as a bool.
 */
namespace ElvoTor.FileFormats.XML.Interfaces
{
    public interface IXMLExporter
    {
        bool Export(string filePath, int idSystem);
    }
}
