/*
 * Appends each object it is handed for the CKeysNotInCylinder section to
 * importContext.Data.CKeysNotInCylinder, in the order the calls arrive.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeysNotInCyl;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOutsHistoricHeader;

[SGUFISectionPostReaderClass(SGUFISectionType.CKeysNotInCylinder)]
public class SGUFICKeysNotInCylPostReader : ISGUFISectionPostReader
{
    /// <summary>
    /// cKeyNotInCylinderData is dynamic, so the Add overload is chosen at run time from the
    /// object's actual type.
    /// </summary>
    public void PostRead(SGUFIImportContext importContext, dynamic cKeyNotInCylinderData, int index)
    {
        importContext.Data.CKeysNotInCylinder.Add(cKeyNotInCylinderData);
    }
}
