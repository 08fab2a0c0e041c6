/*
 * Appends each catalog-family section object handed to PostRead onto
 * importContext.Data.CatalogFamilies, so the list order follows the call order.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CatalogHeader;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CatalogFamilies
{
  [SGUFISectionPostReaderClass(SGUFISectionType.CatalogFamilies)]
  public class SGUFICatalogFamiliyPostReader : ISGUFISectionPostReader
  {
    public void PostRead(SGUFIImportContext importContext, object catalogFamilyData, int index)
    {
      // Because of the cast to dynamic, Add is bound at run time, so an object the list cannot
      // hold throws here.
      importContext.Data.CatalogFamilies.Add((dynamic)catalogFamilyData);
    }
  }
}
