using System;
using System.IO;
using System.Reflection;
using System.Transactions;
using System.Collections.Generic;

using ElvoTor.Managers.Base;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.DBUpdates;
using ElvoTor.Managers.DBUpdates.Exceptions;
using ElvoTor.Managers.DBUpdates.Exceptions.Base;
using ElvoTor.Managers.DBUpdates.Interfaces;
using ElvoTor.Managers.DBUpdates.Messages;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates
{
    public class DBUpdatesManager : ManagerBase, IDBUpdatesManager
    {
        #region Fields

        private Database.Interfaces.IDatabaseManager _databaseManager;
        private ILocationManager _locationManager;
        private IMessageManager _messageManager;

        #endregion



        #region Constructors

        public DBUpdatesManager()
        {
        }

        #endregion



        #region Properties

        private Database.Interfaces.IDatabaseManager DatabaseManager
        {
            get
            {
                if (this._databaseManager == null)
                {
                    this._databaseManager = ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>();
                }
                return this._databaseManager;
            }
        }
        private ILocationManager LocationManager
        {
            get
            {
                if (this._locationManager == null)
                {
                    this._locationManager = ServiceLocator.Current.GetService<ILocationManager>();
                }
                return this._locationManager;
            }
        }
        private IMessageManager MessageManager
        {
            get
            {
                if (this._messageManager == null)
                {
                    this._messageManager = ServiceLocator.Current.GetService<IMessageManager>();
                }
                return this._messageManager;
            }
        }

        #endregion



        #region Public Methods

        public bool CheckInfrastructure()
        {
            try
            {
                return (this.DatabaseManager.ExistsTable(DBTableNames.DBUpdates.Table_DBUpdates));
            }
            catch (Exception ex)
            {
                throw new DBUpdatesManagerCheckInfrastructureException(ex);
            }

        }

        public void GenerateInfrastructure()
        {
            try
            {
                this.DatabaseManager.GenerateDBUpdatesInfrastructure();
            }
            catch (Exception ex)
            {
                throw new DBUpdatesManagerCreateInfrastructureException(ex);
            }
        }

        /// <exception cref="DBUpdatesManagerLoadingPendingDBUpdatesException"></exception>
        public List<DBUpdateInfo> LoadDBUpdatesInformation()
        {
            try
            {
                int recentDBUpdate = this.DatabaseManager.GetHighestDBUpdateApplied();
                List<DBUpdateInfo> dbUpdates = new List<DBUpdateInfo>();

                // Load main Assembly
                Assembly mainAssembly = Assembly.LoadFile(Path.Combine(this.LocationManager.GetExeLocation(), Constants.MANAGERS_DLL));
                Type[] assemblyTypes = mainAssembly.GetExportedTypes();
                for (int i = 0, n = assemblyTypes.Length; i < n; i++)
                {
                    // Check if the class extend the DBUpdate
                    if (assemblyTypes[i].GetTypeInfo().BaseType == null)
                    {
                        continue;
                    }
                    if (assemblyTypes[i].GetTypeInfo().BaseType.Name != Constants.DBUPDATE)
                    {
                        continue;
                    }


                    DBUpdateInformationAttribute attribute = assemblyTypes[i].GetCustomAttribute<DBUpdateInformationAttribute>();
                    if (attribute == null)
                    {
                        continue;
                    }

                    if (attribute.ID <= recentDBUpdate)
                    {
                        continue;
                    }

                    DBUpdateInfo tempDBUpdateInfo = new DBUpdateInfo(attribute.ID, attribute.Description, assemblyTypes[i].GetTypeInfo().FullName);
                    dbUpdates.Add(tempDBUpdateInfo);
                }

                dbUpdates.Sort();
                return (dbUpdates);
            }
            catch (Exception ex)
            {
                throw new DBUpdatesManagerLoadingPendingDBUpdatesException(ex);
            }
        }

        /// <exception cref="DBUpdatesManagerApplyDBUpdatesException"></exception>
        public void ApplyDBUpdates(List<DBUpdateInfo> dbUpdates, bool migration)
        {
            int indexUpdateApplied = 0;
            int indexUpdateFailed = 0;
            try
            {
                // Load main Assembly
                Assembly mainAssembly = Assembly.LoadFile(Path.Combine(this.LocationManager.GetExeLocation(), Constants.MANAGERS_DLL));

                for (int i = 0, n = dbUpdates.Count; i < n; i++)
                {
                    using (IDatabaseConnection databaseConnection = this.DatabaseManager.GenerateDatabaseConnection(false))
                    {
                        using (TransactionScope transaction = this.DatabaseManager.GenerateTransactionScope())
                        {
                            // Open the connection
                            databaseConnection.Open();
                            indexUpdateFailed = dbUpdates[i].ID;

                            // Create the DBUpdate and execute it
                            DBUpdateBase dbUpdate = (DBUpdateBase)mainAssembly.GetType(dbUpdates[i].TypeFullName).GetConstructor(new Type[] { }).Invoke(new object[] { });
                            dbUpdate.Execute(databaseConnection);
                            indexUpdateApplied++;
                            this.DatabaseManager.SaveDBUpdatedApplied(databaseConnection, dbUpdates[i].ID, dbUpdates[i].Description);

                            // Send a message informing that the DBUpdate was applied
                            this.MessageManager.Process(new DBUpdateAppliedMessage(indexUpdateApplied, n));

                            transaction.Complete();
                        }
                    }
                }

                // Send message informing that the DBUpdates are concluded
                if (!migration)
                {
                    this.MessageManager.Process(new DBUpdatesDoneMessage());
                }
            }
            catch (Exception ex)
            {
                throw new DBUpdatesManagerApplyDBUpdatesException(indexUpdateFailed, ex);
            }

        }

        #endregion
    }
}
