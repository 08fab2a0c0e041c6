/*
 * Stores Job records that are read through three system-scoped queries for cylinder, dynamic key
 * and LOT jobs. Jobs are deleted one at a time, per system or per dynamic key.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IJobsTransceiver
	{
		ObservableCollection<Job> GetCylinderJobsBySystem(int idSystem);

		ObservableCollection<Job> GetDynamicKeyJobsBySystem(int idSystem);

		ObservableCollection<Job> GetLOTJobsBySystem(int idSystem);

		void CreateJob(Job job);

		void UpdateJob(Job job);

		void DeleteJobsBySystem(int idSystem);

		void DeleteJob(Job job);

		void DeleteJobsByDynamicKey(int idSystem, int idDynamicKey);
	}
}
