/*
 * Carries the next employee and visitor numbers through a backup: GetData copies them from the
 * counters returned by CountersTransceiver into the two properties, and SaveData builds a new
 * Counters object from those properties and passes it to CreateCounters. Both start at zero, so
 * SaveData on an instance that GetData never filled writes zeros.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionCounters : MBDataPart
    {
        public MBSectionCounters()
        {
            NextEmployeeNumber = 0;
            NextVisitorNumber = 0;
        }

        public int NextEmployeeNumber { get; set; }

        public int NextVisitorNumber { get; set; }

        #region GetData/SaveData

        public void GetData(MBContext context)
        {
            Counters counters = CountersTransceiver.GetCounters();

            NextEmployeeNumber = counters.NextEmployeeNumber;
            NextVisitorNumber = counters.NextVisitorNumber;
        }

        public void SaveData(MBContext context)
        {
            Counters counters = new Counters();
            counters.NextEmployeeNumber = NextEmployeeNumber;
            counters.NextVisitorNumber = NextVisitorNumber;

            CountersTransceiver.CreateCounters(counters);
        }

        #endregion
    }
}
