/*
 * Reads and writes the global configuration record, including its AACode, which has its own get
 * and update pair. No member takes an idSystem.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IConfigurationTransceiver
	{
		void ResetIndexers();

		AACode GetConfigurationAACode();

		Configuration GetConfiguration();

		void UpdateConfiguration(Configuration configuration);

		void UpdateConfigurationAACode(AACode aaCode);

		void UpdateConfigurationCustomLockID(Configuration configuration);

		void DeleteConfiguration();

		void CreateConfiguration(Configuration configuration);
	}
}
