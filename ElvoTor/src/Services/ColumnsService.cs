/*
 * Keeps two caches for each list section. The first holds the full set of column definitions built
 * by the generator classes. The second holds the columns a user chose, fetched through a columns
 * transceiver that is looked up on first use. Initialize must run after construction before any
 * call that indexes the full set. GetColumnsByUser reads the user cache or loads from the
 * transceiver and stores the result. GetAvailableColumnsByUser subtracts those chosen columns from
 * the full set, and UpdateColumns writes the cache before persisting. Both dictionaries are
 * static, so every instance shares them, and each constructor or Reset call replaces them.
 */
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.Columns.ColumnGenerators;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace ElvoTor.Services
{
    public class ColumnsService : ServiceBase, IColumnsService
    {
        /// <summary>
        /// Master list of every column a section offers, filled by Initialize. GetFieldInformation,
        /// GetAllColumnsByCollection and the default branch of GetDefaultColumnsByCollection index
        /// it directly, so they throw KeyNotFoundException for a section that was not registered
        /// there.
        /// </summary>
        private static Dictionary<ColumnsSection, ObservableCollection<ColumnsInformation>> _columnsInformationCollection;
        /// <summary>
        /// Cache of each section's user-chosen columns, keyed by section alone. Once a section is
        /// cached, the idSystem and idUser later passed to GetColumnsByUser no longer change what
        /// it returns. Only the constructor and Reset empty this cache, and UpdateColumns
        /// overwrites one section at a time.
        /// </summary>
        private static Dictionary<ColumnsSection, ObservableCollection<ColumnsInformation>> _columnsForUsers;
        /// <summary>
        /// Backing field for Transceiver; it stays null until the property is first read.
        /// </summary>
        private IColumnsTransceiver _transceiver;

        public ColumnsService()
        {
            // Because these fields are static, constructing another instance discards the caches
            // that every existing instance sees. Both dictionaries start empty, so Initialize has
            // to follow before any lookup into the master list.
            _columnsInformationCollection = new Dictionary<ColumnsSection, ObservableCollection<ColumnsInformation>>();
            _columnsForUsers = new Dictionary<ColumnsSection, ObservableCollection<ColumnsInformation>>();
        }

        private IColumnsTransceiver Transceiver
        {
            get
            {
                // The transceiver is resolved through the service locator on first access and
                // reused afterwards. If the locator returns null, the lookup is attempted again on
                // the next access.
                if (this._transceiver == null)
                    this._transceiver = ServiceLocator.Current.GetService<IColumnsTransceiver>();
                return this._transceiver;
            }
        }

        /// <summary>
        /// Initialize the general collection of columns
        /// </summary>
        public void Initialize()
        {
            // Each generator is created once, and its AvailableColumns result is stored as the
            // section's master list. The collection initializer calls Add, so listing one section
            // twice would throw ArgumentException. A ColumnsSection value missing from this table
            // cannot be used with the methods that index the master list.
            _columnsInformationCollection = new Dictionary<ColumnsSection, ObservableCollection<ColumnsInformation>>
            {
                { ColumnsSection.SystemList, new SystemListColumnGenerator().AvailableColumns() },
                { ColumnsSection.CKeyList, new CKeyListColumnGenerator().AvailableColumns()},
                { ColumnsSection.PersonsList, new PersonListColumnGenerator().AvailableColumns() },
                { ColumnsSection.EmployeeList, new EmployeeListColumnGenerator().AvailableColumns() },
                { ColumnsSection.VisitorList, new VisitorListColumnGenerator().AvailableColumns() },
                { ColumnsSection.UserList, new UsersListColumnGenerator().AvailableColumns() },
                { ColumnsSection.CylinderList, new CylinderListColumnGenerator().AvailableColumns() },
                { ColumnsSection.KeyList, new KeyListColumnGenerator().AvailableColumns() },
                { ColumnsSection.MechanicalKeyList, new MechanicalKeyListColumnGenerator().AvailableColumns() },
                { ColumnsSection.ElectronicKeyList, new ElectronicKeyListColumnGenerator().AvailableColumns() },
                { ColumnsSection.CylinderKeyGroupList, new CylinderKeyGroupListColumnGenerator().AvailableColumns() },
                { ColumnsSection.CKeysxUserList, new CKeyxUserListColumnGenerator().AvailableColumns() },
                { ColumnsSection.KeysInPossessionList, new KeysInPossessionListColumnGenerator().AvailableColumns() },
                { ColumnsSection.LockchartKeys, new LockchartKeysColumnGenerator().AvailableColumns() },
                { ColumnsSection.LockchartCylinders, new LockchartCylindersColumnGenerator().AvailableColumns() },
                { ColumnsSection.OverdueKeyList, new OverdueKeyListColumnGenerator().AvailableColumns() },
                { ColumnsSection.OverdueEmployeeList, new OverdueEmployeeListColumnGenerator().AvailableColumns() },
                { ColumnsSection.OverdueVisitorList, new OverdueVisitorListColumnGenerator().AvailableColumns() },
                { ColumnsSection.JobCylinderList, new JobListColumnGenerator().AvailableColumns() },
                { ColumnsSection.CylinderGroupList, new CylinderGroupListColumnGenerator().AvailableColumns() },
                { ColumnsSection.JobKeyList, new JobListDynamicKeysColumnGenerator().AvailableColumns()},
                { ColumnsSection.BrokenLostCylinderList, new BrokenLostCylinderListColumnGenerator().AvailableColumns() },
                { ColumnsSection.KeyAccesesCylinderList, new KeyAccessesCylinderListColumnGenerator().AvailableColumns() },
                { ColumnsSection.CylinderAuditTrailList, new CylinderAuditTrailListColumnGenerator().AvailableColumns() },
                { ColumnsSection.KeyAuditTrailList, new KeyAuditTrailListColumnGenerator().AvailableColumns() },
                { ColumnsSection.BackupReminderList, new BackupReminderListColumnGenerator().AvailableColumns() },
                { ColumnsSection.EventLogsStatusList, new EventLogsStatusListColumnGenerator().AvailableColumns() },
                { ColumnsSection.EventLogsAccessList, new EventLogsAccessListColumnGenerator().AvailableColumns() },
                { ColumnsSection.LockchartCKeys, new LockchartCKeysColumnGenerator().AvailableColumns() },
                { ColumnsSection.FirmwareUpgradeSessionsList, new FirmwareUpgradeSessionListColumnGenerator().AvailableColumns() },
                { ColumnsSection.FirmwareUpgradeSessionDetailsList, new FirmwareUpgradeSessionDetailListColumnGenerator().AvailableColumns() },                
                { ColumnsSection.ImportIssuesList, new ImportIssuesListColumnGenerator().AvailableColumns() },
                { ColumnsSection.EventLogsAccessListPortrait, new EventLogsAccessListPortraitColumnGenerator().AvailableColumns() },
                { ColumnsSection.EventLogsStatusListPortrait, new EventLogsStatusListPortraitColumnGenerator().AvailableColumns() },
                { ColumnsSection.RemoteList, new RemoteListColumnGenerator().AvailableColumns() },
                { ColumnsSection.EventLogsHandOutList, new EventLogsHandOutListColumnGenerator().AvailableColumns() },
                { ColumnsSection.HandOut, new HandOutColumnGenerator().AvailableColumns() },
                { ColumnsSection.PickerAccessesPersonList, new PickerAccessesPersonListColumnGenerator().AvailableColumns() },
                { ColumnsSection.PickerElectronicKeyBulkRevalidationList, new PickerElectronicKeyBulkRevalidationListColumnGenerator().AvailableColumns() },
                { ColumnsSection.JobLOTList, new JobListLOTKeysColumnGenerator().AvailableColumns() },
            };
        }

        /// <summary>
        /// Get the columns by user
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        public ColumnsDataModel GetColumnsByUser(ColumnsSection section, int idSystem, int idUser)
        {
            ObservableCollection<ColumnsInformation> lstColumns = new ObservableCollection<ColumnsInformation>();
            // try to get the collection from the cache, if not try to get it from the database and save it in the cache
            if (_columnsForUsers.TryGetValue(section, out lstColumns))
            {
                // On a cache hit the stored collection is wrapped in a new model for the section,
                // and the transceiver is not called.
                return new ColumnsDataModel(section, lstColumns);
            }
            else 
            {
                // On a miss the columns are fetched for the given system and user; these ids
                // affect only this first load of the section.
                ColumnsDataModel model = Transceiver.GetColumnsByUser(section, idSystem, idUser);
                // Add cannot collide here because TryGetValue has just reported the key as absent.
                // The fetched model's Fields becomes the cached entry, and that same model is
                // returned to the caller.
                _columnsForUsers.Add(section, model.Fields);
                return model;
            }
        }

        /// <summary>
        /// Gets available columns by User
        /// </summary>
        /// <param name="section"></param>
        /// <param name="idSystem"></param>
        /// <param name="idUser"></param>
        /// <returns></returns>
        public ColumnsDataModel GetAvailableColumnsByUser(ColumnsSection section, int idSystem, int idUser)
        {
            // get the fields that are not hidden
            ColumnsDataModel filteredModel = new ColumnsDataModel(section);
            // get all the available columns formated correctly
            ColumnsDataModel allColumns = GetAllColumnsByCollection(section);
            ObservableCollection<ColumnsInformation> lstVisibileColumns = new ObservableCollection<ColumnsInformation>();
            // try to get the collection from the cache, if not try to get it from the database and save it in the cache
            if (!_columnsForUsers.TryGetValue(section, out lstVisibileColumns))
            {
                // With nothing cached yet, the user's chosen columns are loaded and cached first.
                lstVisibileColumns = GetColumnsByUser(section, idSystem, idUser).Fields;
            }
            // The master list is walked in its stored order, so the result keeps the generator's
            // column order. For example, a full set of A, B, C, D with B and D chosen yields A, C.
            foreach (ColumnsInformation info in allColumns.Fields)
            {
                // Membership is tested with Contains, which uses ColumnsInformation's Equals. A
                // chosen entry is skipped only if it compares equal to the master entry.
                if(lstVisibileColumns.Contains(info))
                {
                    continue;
                }
                else
                {
                    filteredModel.Fields.Add(info);
                }
            }
            // The result is empty when the user already shows every column of the section.
            return filteredModel;
        }

        /// <summary>
        /// Gets a specific field from the given types of columns
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="fieldID"></param>
        /// <returns></returns>
        public ColumnsInformation GetFieldInformation(ColumnsSection collection, Columns fieldID)
        {
            // This is a linear scan of the section's master list, and it throws
            // KeyNotFoundException if Initialize did not register the section.
            foreach(ColumnsInformation info in _columnsInformationCollection[collection])
            {
                // The first entry whose Field matches is taken; any later entry with the same
                // Field is never reached.
                if (info.Field == fieldID)
                {
                    // The method hands back CloneEntity's result instead of the stored entry
                    // itself.
                    return info.CloneEntity();
                }
            }
            // Null means the section has no column with that Field, so callers must check before
            // using the result.
            return null;
        }
                
	/// <summary>
        /// GetDefaultColumnsByCollection
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public ColumnsDataModel GetDefaultColumnsByCollection(ColumnsSection collection)
        {
            // Nothing here is cached: each case builds a new generator and asks it for
            // DefaultColumns on every call.
            switch (collection)
            {
                case ColumnsSection.SystemList:
                    return new ColumnsDataModel(collection, new SystemListColumnGenerator().DefaultColumns());
                case ColumnsSection.CKeyList:
                    return new ColumnsDataModel(collection, new CKeyListColumnGenerator().DefaultColumns());
                case ColumnsSection.PersonsList:
                    return new ColumnsDataModel(collection, new PersonListColumnGenerator().DefaultColumns());
                case ColumnsSection.EmployeeList:
                    return new ColumnsDataModel(collection, new EmployeeListColumnGenerator().DefaultColumns());
                case ColumnsSection.VisitorList:
                    return new ColumnsDataModel(collection, new VisitorListColumnGenerator().DefaultColumns());
                case ColumnsSection.UserList:
                    return new ColumnsDataModel(collection, new UsersListColumnGenerator().DefaultColumns());
                case ColumnsSection.CylinderList:
                    return new ColumnsDataModel(collection, new CylinderListColumnGenerator().DefaultColumns());
                case ColumnsSection.KeyList:
                    return new ColumnsDataModel(collection, new KeyListColumnGenerator().DefaultColumns());
                case ColumnsSection.MechanicalKeyList:
                    return new ColumnsDataModel(collection, new MechanicalKeyListColumnGenerator().DefaultColumns());
                case ColumnsSection.ElectronicKeyList:
                    return new ColumnsDataModel(collection, new ElectronicKeyListColumnGenerator().DefaultColumns());
                case ColumnsSection.CylinderKeyGroupList:
                    return new ColumnsDataModel(collection, new CylinderKeyGroupListColumnGenerator().DefaultColumns());
                case ColumnsSection.CKeysxUserList:
                    return new ColumnsDataModel(collection, new CKeyxUserListColumnGenerator().DefaultColumns());
                case ColumnsSection.KeysInPossessionList:
                    return new ColumnsDataModel(collection, new KeysInPossessionListColumnGenerator().DefaultColumns());
                case ColumnsSection.LockchartKeys:
                    return new ColumnsDataModel(collection, new LockchartKeysColumnGenerator().DefaultColumns());
                case ColumnsSection.LockchartCylinders:
                    return new ColumnsDataModel(collection, new LockchartCylindersColumnGenerator().DefaultColumns());
                case ColumnsSection.OverdueKeyList:
                    return new ColumnsDataModel(collection, new OverdueKeyListColumnGenerator().DefaultColumns());
                case ColumnsSection.OverdueEmployeeList:
                    return new ColumnsDataModel(collection, new OverdueEmployeeListColumnGenerator().DefaultColumns());
                case ColumnsSection.OverdueVisitorList:
                    return new ColumnsDataModel(collection, new OverdueVisitorListColumnGenerator().DefaultColumns());
                case ColumnsSection.JobCylinderList:
                    return new ColumnsDataModel(collection, new JobListColumnGenerator().DefaultColumns());
                case ColumnsSection.CylinderGroupList:
                    return new ColumnsDataModel(collection, new CylinderGroupListColumnGenerator().DefaultColumns());
                case ColumnsSection.JobKeyList:
                    return new ColumnsDataModel(collection, new JobListDynamicKeysColumnGenerator().DefaultColumns());
                case ColumnsSection.BrokenLostCylinderList:
                    return new ColumnsDataModel(collection, new BrokenLostCylinderListColumnGenerator().DefaultColumns());
                case ColumnsSection.KeyAccesesCylinderList:
                    return new ColumnsDataModel(collection, new KeyAccessesCylinderListColumnGenerator().DefaultColumns());
                case ColumnsSection.CylinderAuditTrailList:
                    return new ColumnsDataModel(collection, new CylinderAuditTrailListColumnGenerator().DefaultColumns());
                case ColumnsSection.KeyAuditTrailList:
                    return new ColumnsDataModel(collection, new KeyAuditTrailListColumnGenerator().DefaultColumns());
                case ColumnsSection.BackupReminderList:
                    return new ColumnsDataModel(collection, new BackupReminderListColumnGenerator().DefaultColumns());
                case ColumnsSection.EventLogsStatusList:
                    return new ColumnsDataModel(collection, new EventLogsStatusListColumnGenerator().DefaultColumns());
                case ColumnsSection.EventLogsAccessList:
                    return new ColumnsDataModel(collection, new EventLogsAccessListColumnGenerator().DefaultColumns());
                case ColumnsSection.LockchartCKeys:
                    return new ColumnsDataModel(collection, new LockchartCKeysColumnGenerator().DefaultColumns());
                case ColumnsSection.FirmwareUpgradeSessionsList:
                    return new ColumnsDataModel(collection, new FirmwareUpgradeSessionListColumnGenerator().DefaultColumns());
                case ColumnsSection.FirmwareUpgradeSessionDetailsList:
                    return new ColumnsDataModel(collection, new FirmwareUpgradeSessionDetailListColumnGenerator().DefaultColumns());
                case ColumnsSection.ImportIssuesList:
                    return new ColumnsDataModel(collection, new ImportIssuesListColumnGenerator().DefaultColumns());
                case ColumnsSection.EventLogsAccessListPortrait:
                    return new ColumnsDataModel(collection, new EventLogsAccessListPortraitColumnGenerator().DefaultColumns());
                case ColumnsSection.EventLogsStatusListPortrait:
                    return new ColumnsDataModel(collection, new EventLogsStatusListPortraitColumnGenerator().DefaultColumns());
                case ColumnsSection.RemoteList:
                    return new ColumnsDataModel(collection, new RemoteListColumnGenerator().DefaultColumns());
                case ColumnsSection.EventLogsHandOutList:
                    return new ColumnsDataModel(collection, new EventLogsHandOutListColumnGenerator().DefaultColumns());
                case ColumnsSection.HandOut:
                    return new ColumnsDataModel(collection, new HandOutColumnGenerator().DefaultColumns());
                case ColumnsSection.JobLOTList:
                    return new ColumnsDataModel(collection, new JobListLOTKeysColumnGenerator().DefaultColumns());                
                default:
                    // Sections with no case fall through to their full master list as the default.
                    // For example, PickerAccessesPersonList and
                    // PickerElectronicKeyBulkRevalidationList are registered in Initialize but
                    // have no case here. A section that is neither handled here nor registered
                    // throws KeyNotFoundException.
                    return new ColumnsDataModel(collection, _columnsInformationCollection[collection]);
            }
        }

        /// <summary>
        /// Updates the columns by user
        /// </summary>
        /// <param name="columns"></param>
        public void UpdateColumns(ColumnsDataModel columns, int idSystem, int idUser)
        {
            // The indexer adds or replaces the entry, unlike the Add in GetColumnsByUser, so this
            // works whether or not the section was cached. The cache is written before persisting,
            // so if the transceiver call throws, the cache still holds the new columns for the
            // rest of the session.
            _columnsForUsers[columns.Collection] = columns.Fields;
            // The new columns are persisted for this system and user, although the cache entry
            // above is keyed by section only.
            Transceiver.UpdateColumns(columns, idSystem, idUser);
        }                        

        /// <summary>
        /// Drops both caches, so the next GetColumnsByUser call for any section goes to the
        /// transceiver again.
        /// </summary>
        public void Reset()
        {
            _columnsInformationCollection = new Dictionary<ColumnsSection, ObservableCollection<ColumnsInformation>>();
            _columnsForUsers = new Dictionary<ColumnsSection, ObservableCollection<ColumnsInformation>>();
            // Repopulates the master list so that lookups work straight after Reset without a
            // separate Initialize call.
            this.Initialize();
        }

        /// <summary>
        /// Gets all the available columns of the given collection
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        private ColumnsDataModel GetAllColumnsByCollection(ColumnsSection collection)
        {
            // Wraps the stored master collection for the section rather than asking a generator,
            // and throws KeyNotFoundException for an unregistered section.
            return new ColumnsDataModel(collection, _columnsInformationCollection[collection]);
        }
    }
}
