/*
 * Carries an ObservableCollection of BackupSystemListItem by reference. The setter is private, but
 * items can still be added or removed, and those changes raise notifications to observers.
 */
using System.Collections.ObjectModel;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.UIModel.Systems;

namespace ElvoTor.Parameters.Export
{
	public class BackupShowBackupSystemListParameter : ParameterBase
	{
		public BackupShowBackupSystemListParameter(
			ObservableCollection<BackupSystemListItem> systems)
		{
			Systems = systems;
		}

		public ObservableCollection<BackupSystemListItem> Systems { get; private set; }
	}
}
