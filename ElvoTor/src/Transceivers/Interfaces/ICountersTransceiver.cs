/*
 * Manages one Counters record with no idSystem. ISystemCountersTransceiver is the per-system
 * counterpart.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface ICountersTransceiver
	{
		void CreateCounters(Counters counters);

		void UpdateCounters(Counters counters);

		Counters GetCounters();

		void DeleteCounters();
	}
}
