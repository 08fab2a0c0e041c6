/*
 * Stores a finished system-persons section on the import context so that later code can reach it
 * through the imported data.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemPersons;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsPersons
{
	[SGUFISectionPostReaderClass(SGUFISectionType.SystemPersons)]
	public class SGUFISystemPersonsPostReader : ISGUFISectionPostReader
	{
		public void PostRead(SGUFIImportContext importContext, object systemPersonsData, int index)
		{
			SGUFIImportedData data = importContext.Data;
			// The object must be a SGUFISectionSystemPersons_1_1 or a subclass of it, or the cast
			// throws. Each call overwrites the previous value, so the last section read wins.
			data.SystemPersons = (SGUFISectionSystemPersons_1_1)systemPersonsData;
		}
	}
}
