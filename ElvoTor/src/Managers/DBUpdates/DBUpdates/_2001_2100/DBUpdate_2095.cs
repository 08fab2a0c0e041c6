/*
 * Marks as type 1 every remote PD that is still type 0 and belongs to a hardware type whose
 * HWBaseType is 2 and HWOptions is 17. Execute first collects those hardware type ids. For each id
 * it loads the matching remote PDs into memory, closes the reader, and updates the type-0 entries
 * one by one, throwing if an update does not affect exactly one row.
 */
using System.Collections.Generic;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// Set the WallPD type if it was imported from an A2B
    /// </summary>
    [DBUpdateInformation(2095, "Set the WallPD type if it was imported from an A2B")]
    public class DBUpdate_2095 : DBUpdateBase
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public DBUpdate_2095()
      {
      }

      /// <summary>
      /// Executes the database update
      /// </summary>
      /// <param name="connection">The connection to the database</param>
      public override void Execute(IDatabaseConnection connection)
      {
        // Find all MyCLIQ and MyCLIQSV AC100
        List<int> AC100HWTypes = new List<int>();
        IDatabaseRows rows = connection.CreateQuery("SELECT [HWTypeID] FROM [accessPoints].[HWTypesTable] WHERE [HWBaseType] = 2 and [HWOptions] = 17").ExecuteQuery();
        int rowCount = rows.CountRows();
        // Each pass reads column 0 of the current row and then advances. With no matching hardware
        // type, rowCount is 0 and the rest of the method does nothing.
        for (int i = 0; i < rowCount; i++)
        {
          int hwType = rows.GetInteger(0);
          AC100HWTypes.Add(hwType);
          rows.NextRow();
        }
        rows.Close();

        IBackwardsStorageManager backwardsStorageManager = ServiceLocator.Current.GetService<IBackwardsStorageManager>();
        // rowCount equals the number of ids collected above, so it bounds the index into
        // AC100HWTypes.
        for (int i = 0; i < rowCount; i++)
        {
          int AC100HWType = AC100HWTypes[i];
          IDatabaseQuery query = connection.CreateQuery("SELECT * FROM [remotePDs].[RemotePDsTable] WHERE [AccessPointHWType] = @AccessPointHWType");
          IDatabaseQuery parameter = query.AddParameter("AccessPointHWType", DatabaseParameterFieldType.Integer, AC100HWType);
          RemotePDFieldIndexer fieldIndex = new RemotePDFieldIndexer();
          // fieldIndex is handed to ExecuteQuery and then used by Read to turn the current row
          // into a RemotePD.
          rows = query.ExecuteQuery(fieldIndex);
          int RPDCount = rows.CountRows();
          List<RemotePD> RPDs = new List<RemotePD>();
          for (int j = 0; j < RPDCount; j++)
          {
            RemotePD RPD = fieldIndex.Read(rows);
            RPDs.Add(RPD);
            rows.NextRow();
          }
          // All rows are read and the reader is closed before any UPDATE is issued on the same
          // connection.
          rows.Close();

          for (int j = 0; j < RPDCount; j++)
          {
            // If the type is WALL PD
            if (RPDs[j].Type == 0)
            {
              query = connection.CreateQuery("UPDATE [remotePDs].[RemotePDsTable] SET [RemotePDType] = @RemotePDType WHERE [AccessPointHWType] = @AccessPointHWType and [RemotePDID] = @RemotePDID");
              parameter = query.AddParameter("RemotePDType", DatabaseParameterFieldType.Byte, 1);
              parameter = query.AddParameter("AccessPointHWType", DatabaseParameterFieldType.Integer, AC100HWType);
              parameter = query.AddParameter("RemotePDID", DatabaseParameterFieldType.String, RPDs[j].ID);
              // The UPDATE matches on hardware type and RemotePDID, so any other count than 1,
              // such as two rows sharing both values, throws. A PD already of type 1 is skipped,
              // not updated.
              if (query.Execute() != 1)
              {
                throw new System.Exception("Failed to update the remote PD type");
              }
            }
          }
        }
      }
    }
}
