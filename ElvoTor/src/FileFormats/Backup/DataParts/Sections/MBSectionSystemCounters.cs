/*
 * Carries one system's next-ID counters through a backup. GetData copies the stored counters for a
 * system into the properties. SaveData writes the properties back as a new counters record for a
 * given system ID. UpdateNextIDCounters ignores the properties entirely. It resets the
 * electronic-key and CKey counters in the database from the highest key IDs stored when it runs.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// One section per system; each property mirrors the same-named field of SystemCounters and is
    /// copied field by field in both directions.
    /// </summary>
    public class MBSectionSystemCounters : MBDataPart
    {
        private int _idSystem;
        public int IDSystem
        {
            get
            {
                return _idSystem;
            }
            set
            {
                _idSystem=value;
            }
        }
        private int _nextIDKeyLine;
        public int NextIDKeyLine
        {
            get
            {
                return _nextIDKeyLine;
            }
            set
            {
                _nextIDKeyLine=value;
            }
        }
        private int _nextIDMechanicalKey;
        public int NextIDMechanicalKey
        {
            get
            {
                return _nextIDMechanicalKey;
            }
            set
            {
                _nextIDMechanicalKey=value;
            }
        }
        private int _nextIDCylinderGroup;
        public int NextIDCylinderGroup
        {
            get
            {
                return _nextIDCylinderGroup;
            }
            set
            {
                _nextIDCylinderGroup=value;
            }
        }
        private int _nextIDCylinder;
        public int NextIDCylinder
        {
            get
            {
                return _nextIDCylinder;
            }
            set
            {
                _nextIDCylinder=value;
            }
        }
        private int _nextIDHandOut;
        public int NextIDHandOut
        {
            get
            {
                return _nextIDHandOut;
            }
            set
            {
                _nextIDHandOut=value;
            }
        }
        private int _nextIDHandIn;
        public int NextIDHandIn
        {
            get
            {
                return _nextIDHandIn;
            }
            set
            {
                _nextIDHandIn=value;
            }
        }
        private int _nextCylinderAccessesIndex;
        public int NextCylinderAccessesIndex
        {
            get
            {
                return _nextCylinderAccessesIndex;
            }
            set
            {
                _nextCylinderAccessesIndex=value;
            }
        }
        private int _nextIDJob;
        public int NextIDJob
        {
            get
            {
                return _nextIDJob;
            }
            set
            {
                _nextIDJob=value;
            }
        }
        private int _nextIDPerson;
        public int NextIDPerson
        {
            get
            {
                return _nextIDPerson;
            }
            set
            {
                _nextIDPerson=value;
            }
        }
        private int _nextIDUser;
        public int NextIDUser
        {
            get
            {
                return _nextIDUser;
            }
            set
            {
                _nextIDUser=value;
            }
        }
        private int _nextIDScheduleTemplate;
        public int NextIDScheduleTemplate
        {
            get
            {
                return _nextIDScheduleTemplate;
            }
            set
            {
                _nextIDScheduleTemplate=value;
            }
        }
        private int _nextIDRemotePD;
        public int NextIDRemotePD
        {
            get
            {
                return _nextIDRemotePD;
            }
            set
            {
                _nextIDRemotePD=value;
            }
        }
        private int _nextIDCylinderFirmwareUpgradeSession;
        public int NextIDCylinderFirmwareUpgradeSession
        {
            get
            {
                return _nextIDCylinderFirmwareUpgradeSession;
            }
            set
            {
                _nextIDCylinderFirmwareUpgradeSession=value;
            }
        }
        private int _nextIDElectronicKey;
        public int NextIDElectronicKey
        {
            get
            {
                return _nextIDElectronicKey;
            }
            set
            {
                _nextIDElectronicKey=value;
            }
        }
        private int _nextIDCKey;
        public int NextIDCKey
        {
            get
            {
                return _nextIDCKey;
            }
            set
            {
                _nextIDCKey=value;
            }
        }
        /// <summary>
        /// Every counter starts at 0 except NextIDScheduleTemplate, NextIDRemotePD and
        /// NextIDCylinderFirmwareUpgradeSession, which start at 1, so an instance never filled by
        /// GetData carries these values into SaveData.
        /// </summary>
        public MBSectionSystemCounters()
        {
            this.IDSystem=0;
            this.NextIDKeyLine=0;
            this.NextIDMechanicalKey=0;
            this.NextIDCylinderGroup=0;
            this.NextIDCylinder=0;
            this.NextIDHandOut=0;
            this.NextIDHandIn=0;
            this.NextCylinderAccessesIndex=0;
            this.NextIDJob=0;
            this.NextIDPerson=0;
            this.NextIDUser=0;
            this.NextIDScheduleTemplate=1;
            this.NextIDRemotePD=1;
            this.NextIDCylinderFirmwareUpgradeSession=1;
            this.NextIDElectronicKey=0;
            this.NextIDCKey=0;
        }
        /// <summary>
        /// Reads the counters for idSystem through SystemCountersTransceiver and copies all fifteen
        /// counters plus IDSystem; IDSystem comes from the returned record, not from the idSystem
        /// argument, and context is not used.
        /// </summary>
        public void GetData(MBContext context,int idSystem)
        {
            SystemCounters systemCounters=SystemCountersTransceiver.GetSystemCountersBySystem(idSystem);
            this.IDSystem=systemCounters.IDSystem;
            this.NextIDKeyLine=systemCounters.NextIDKeyLine;
            this.NextIDMechanicalKey=systemCounters.NextIDMechanicalKey;
            this.NextIDCylinderGroup=systemCounters.NextIDCylinderGroup;
            this.NextIDCylinder=systemCounters.NextIDCylinder;
            this.NextIDHandOut=systemCounters.NextIDHandOut;
            this.NextIDHandIn=systemCounters.NextIDHandIn;
            this.NextCylinderAccessesIndex=systemCounters.NextCylinderAccessesIndex;
            this.NextIDJob=systemCounters.NextIDJob;
            this.NextIDPerson=systemCounters.NextIDPerson;
            this.NextIDUser=systemCounters.NextIDUser;
            this.NextIDScheduleTemplate=systemCounters.NextIDScheduleTemplate;
            this.NextIDRemotePD=systemCounters.NextIDRemotePD;
            this.NextIDCylinderFirmwareUpgradeSession=systemCounters.NextIDCylinderFirmwareUpgradeSession;
            this.NextIDElectronicKey=systemCounters.NextIDElectronicKey;
            this.NextIDCKey=systemCounters.NextIDCKey;
        }
        /// <summary>
        /// Builds a fresh SystemCounters and creates it rather than updating an existing record;
        /// IDSystem is taken from the idSystem argument, not the IDSystem property, so counters
        /// read from one system are written under whatever system ID the caller passes.
        /// </summary>
        public void SaveData(MBContext context,int idSystem)
        {
            SystemCounters systemCounters=new SystemCounters();
            systemCounters.IDSystem=idSystem;
            systemCounters.NextIDKeyLine=this.NextIDKeyLine;
            systemCounters.NextIDMechanicalKey=this.NextIDMechanicalKey;
            systemCounters.NextIDCylinderGroup=this.NextIDCylinderGroup;
            systemCounters.NextIDCylinder=this.NextIDCylinder;
            systemCounters.NextIDHandOut=this.NextIDHandOut;
            systemCounters.NextIDHandIn=this.NextIDHandIn;
            systemCounters.NextCylinderAccessesIndex=this.NextCylinderAccessesIndex;
            systemCounters.NextIDJob=this.NextIDJob;
            systemCounters.NextIDPerson=this.NextIDPerson;
            systemCounters.NextIDUser=this.NextIDUser;
            systemCounters.NextIDScheduleTemplate=this.NextIDScheduleTemplate;
            systemCounters.NextIDRemotePD=this.NextIDRemotePD;
            systemCounters.NextIDCylinderFirmwareUpgradeSession=this.NextIDCylinderFirmwareUpgradeSession;
            systemCounters.NextIDElectronicKey=this.NextIDElectronicKey;
            systemCounters.NextIDCKey=this.NextIDCKey;
            SystemCountersTransceiver.CreateSystemCounters(systemCounters);
        }
        /// <summary>
        /// Sets the next electronic-key and CKey IDs to the highest stored ID plus one, e.g. keys
        /// with IDs 3, 7 and 5 give 8. Both phases share one connection, which the using block
        /// disposes even if a query throws; if a system has no keys of a kind, that counter is left
        /// as stored.
        /// </summary>
        public void UpdateNextIDCounters(MBContext context,int idSystem)
        {
            ISystemCountersService systemCountersService=ServiceLocator.Current.GetService<ISystemCountersService>();
            using(IDatabaseConnection connection=DatabaseManager.GenerateDatabaseConnection(true)) 
            {
                // The indexer maps the current row of the result to an ElectronicKey, so it must
                // be passed to ExecuteQuery and then used with the same rows object.
                ElectronicKeyFieldIndexer electronicKeyIndexer=new ElectronicKeyFieldIndexer();
                ObservableCollection<ElectronicKey> electronicKeys=new ObservableCollection<ElectronicKey>();
                IDatabaseCommand command=connection.CreateCommand(Managers.Database.DBStoredProcedureNames.StoredProcedureNames.ElectronicKeys.GetElectronicKeysBySystem);
                command.AddParameter(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(99861),DatabaseParameterFieldType.Integer,idSystem);
                IDatabaseRows rows=command.ExecuteQuery(electronicKeyIndexer);
                int rowCount=rows.CountRows();
                // Runs rowCount times, reading the current row before advancing; calling NextRow
                // before Read would skip the first key and read past the last.
                for(int i=1;i<=rowCount;i++) 
                {
                    ElectronicKey electronicKey=electronicKeyIndexer.Read(rows);
                    electronicKeys.Add(electronicKey);
                    rows.NextRow();
                }
                // Closing the rows ends the read phase before the update query is created on the
                // same connection.
                rows.Close();
                // With zero keys there is no maximum to take, and indexing the empty list below
                // would fail, so the update is skipped.
                if(rowCount>0) 
                {
                    // Sorting ascending by ID puts the largest ID last, e.g. IDs 3, 7 and 5 become
                    // 3, 5, 7, so the last element holds the maximum, 7.
                    List<ElectronicKey> sortedElectronicKeys=electronicKeys.OrderBy(key=>key.ID).ToList();
                    IDatabaseQuery query=connection.CreateQuery(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1311730));
                    query.AddParameter(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(99861),DatabaseParameterFieldType.Integer,idSystem);
                    // The second parameter is the largest existing ID plus one, the first free ID
                    // above every stored key; idSystem is bound the same way as in the lookup.
                    query.AddParameter(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(134194),DatabaseParameterFieldType.Integer,sortedElectronicKeys[sortedElectronicKeys.Count-1].ID+1);
                    query.Execute();
                }
                // Same read-then-update pattern as for electronic keys, applied to CKeys of the
                // same system.
                CKeyFieldIndexer cKeyIndexer=new CKeyFieldIndexer();
                ObservableCollection<CKey> cKeys=new ObservableCollection<CKey>();
                IDatabaseCommand cKeyCommand=connection.CreateCommand(Managers.Database.DBStoredProcedureNames.StoredProcedureNames.CKeys.GetCKeysBySystem);
                cKeyCommand.AddParameter(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(99861),DatabaseParameterFieldType.Integer,idSystem);
                IDatabaseRows cKeyRows=cKeyCommand.ExecuteQuery(cKeyIndexer);
                {
                    int cKeyCount=cKeyRows.CountRows();
                    for(int i=1;i<=cKeyCount;i++) 
                    {
                        CKey cKey=cKeyIndexer.Read(cKeyRows);
                        cKeys.Add(cKey);
                        cKeyRows.NextRow();
                    }
                }
                cKeyRows.Close();
                // The list is sorted even when it is empty; the Count check below guards the index
                // Count-1, which would be -1.
                List<CKey> sortedCKeys=cKeys.OrderBy(key=>key.ID).ToList();
                if(sortedCKeys.Count>0) 
                {
                    IDatabaseQuery cKeyQuery=connection.CreateQuery(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1312052));
                    cKeyQuery.AddParameter(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(99861),DatabaseParameterFieldType.Integer,idSystem);
                    // New CKey counter: the highest CKey ID plus one, e.g. IDs 2 and 9 give 10.
                    cKeyQuery.AddParameter(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(134233),DatabaseParameterFieldType.Integer,sortedCKeys[sortedCKeys.Count-1].ID+1);
                    cKeyQuery.Execute();
                }
            }
        }
    }
}
