using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.Settings;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// Update the OfflineRevalidationPeriod to handle the addition of minutes
    /// </summary>
    [DBUpdateInformation(2086, "Update the OfflineRevalidationPeriod to handle the addition of minutes")]
    public class DBUpdate_2086 : DBUpdateBase
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public DBUpdate_2086()
      {
      }

      /// <summary>
      /// Executes the database update
      /// </summary>
      /// <param name="connection">The connection to the database</param>
      public override void Execute(IDatabaseConnection connection)
      {
        // Query the actual key idle time value (select [ConfigurationValue] from [configuration].[ConfigurationTable] where [ConfigurationKey] = 256023)
        int currentValue = (connection.CreateQuery("select [ConfigurationValue] from [configuration].[ConfigurationTable] where [ConfigurationKey] = 256023")
                                      .ExecuteQuery()).GetInteger(0);

        // Calculate hours and minutes for the actual key idle time value
        ConfigurationCKeyIdleTimeUtils ckeyIdleTimeUtils = new ConfigurationCKeyIdleTimeUtils();

        // The stored key idle time is split into hours and minutes so it can be re-encoded in the
        // revalidation format, which also carries minutes.
        int currentHours = ckeyIdleTimeUtils.ValueToCKeyIdleHours(currentValue);
        int currentMinutes = ckeyIdleTimeUtils.ValueToCKeyIdleMinutes(currentValue);

        // Calculate the new value of the OfflineRevalidationPeriod field
        ConfigurationRevalidationTimeUtils offlineRevalidationTimeUtils = new ConfigurationRevalidationTimeUtils();

        // Days are passed as zero, so the new period equals the old idle time expressed in hours
        // and minutes only.
        int newValue = offlineRevalidationTimeUtils.DaysHoursAndMinutesToValue(0, currentHours, currentMinutes);

        // Update the OfflineRevalidationPeriod field
        var query = connection.CreateQuery("update [configuration].[ConfigurationTable] set [ConfigurationValue] = @ConfigurationValue where [ConfigurationKey] = 256024");

        // Only the row with key 256024 is written; if no such row exists the update touches
        // nothing and no error is raised.
        var parameter = query.AddParameter("ConfigurationValue", DatabaseParameterFieldType.Integer, newValue);
        int ret = query.Execute();
      }
    }
}
