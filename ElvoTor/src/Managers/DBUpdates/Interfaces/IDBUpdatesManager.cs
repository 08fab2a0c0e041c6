/*
 * Checks for and builds the DB update infrastructure, loads update records, and applies a chosen
 * list with a migration flag.
 */
using ElvoTor.Managers.DBUpdates.DataModel;
using System.Collections.Generic;

namespace ElvoTor.Managers.DBUpdates.Interfaces
{
    public interface IDBUpdatesManager
    {
        bool CheckInfrastructure();
        void GenerateInfrastructure();

        List<DBUpdateInfo> LoadDBUpdatesInformation();
        void ApplyDBUpdates(List<DBUpdateInfo> dbUpdates, bool migration);
    }
}
