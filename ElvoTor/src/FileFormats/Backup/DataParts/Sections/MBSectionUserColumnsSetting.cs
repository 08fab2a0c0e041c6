/*
 * Backs up and restores a user's saved column layouts. MBSectionUserColumns.GetData reads every
 * column row stored for a user and creates one MBSectionUserColumnsSetting per row. Each setting
 * holds a list ID and the layout bytes as hexadecimal text, and the list is serialized as
 * "Columns" with one "ColumnsSetting" element per entry. SaveData passes the settings back one by
 * one. Each setting turns its text back into bytes and stores it for the given user, unless the
 * bytes are empty or the list is one of the excluded IDs.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// One stored column layout for one list of one user; the layout bytes are kept as hexadecimal
    /// text in ColumnsSetup.
    /// </summary>
    public class MBSectionUserColumnsSetting : MBDataPart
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
        private int _idUser;
        public int IDUser
        {
            get
            {
                return _idUser;
            }
            set
            {
                _idUser=value;
            }
        }
        private int _idList;
        public int IDList
        {
            get
            {
                return _idList;
            }
            set
            {
                _idList=value;
            }
        }
        private string _columnsSetup;
        public string ColumnsSetup
        {
            get
            {
                return _columnsSetup;
            }
            set
            {
                _columnsSetup=value;
            }
        }
        public MBSectionUserColumnsSetting()
        {
            this.IDSystem=0;
            this.IDUser=0;
            this.IDList=0;
            this.ColumnsSetup="";
        }
        /// <summary>
        /// IDSystem and IDUser are copied from user; a null byte array is encoded as an empty array
        /// rather than passed on, so SaveData later sees zero bytes and stores nothing.
        /// </summary>
        public void GetData(MBContext context,User user,int idList,byte[] columnsSetup)
        {
            this.IDSystem=user.IDSystem;
            this.IDUser=user.ID;
            this.IDList=idList;
            if(columnsSetup==null)
            {
                ColumnsSetup=HexadecimalUtils.ByteArrayToHexadecimal(new byte[0]);
            }
            else
            {
                ColumnsSetup=HexadecimalUtils.ByteArrayToHexadecimal(columnsSetup);
            }
        }
        /// <summary>
        /// Decodes ColumnsSetup and creates the layout under user's IDSystem and ID, not the stored
        /// IDSystem and IDUser, so a restore targets whichever user the caller passes.
        /// </summary>
        public void SaveData(MBContext context,User user)
        {
            byte[] columnsSetupByteArray=HexadecimalUtils.HexadecimalToByteArray(ColumnsSetup);
            if(columnsSetupByteArray.Length==0)
            {
                return; //No settings changed no need to store
            }
            // Layouts for lists 26, 18 and 19 are never restored, even when they were backed up
            // with data.
            if(IDList==26
                ||IDList==18
                ||IDList==19) 
            {
                return;
            }
            ColumnsTransceiver.CreateColumns(user.IDSystem,user.ID,IDList,columnsSetupByteArray);
        }
    }
    [XmlRoot("Columns")]
    public class MBSectionUserColumns : MBDataPart
    {
        private List<MBSectionUserColumnsSetting> _columnsSettings;
        [XmlElement(ElementName="ColumnsSetting")]
        public List<MBSectionUserColumnsSetting> ColumnsSettings
        {
            get
            {
                return _columnsSettings;
            }
            set
            {
                _columnsSettings=value;
            }
        }
        public MBSectionUserColumns()
        {
            this.ColumnsSettings=new List<MBSectionUserColumnsSetting>();
        }
        /// <summary>
        /// Column 0 of each row is taken as the list ID and column 1 as the layout bytes. Settings
        /// are appended without clearing ColumnsSettings first, so calling this twice on one
        /// instance lists each layout twice.
        /// </summary>
        public void GetData(MBContext context,User user)
        {
            using(IDatabaseConnection connection=DatabaseManager.GenerateDatabaseConnection(true)) 
            {
                IDatabaseCommand command=connection.CreateCommand(Managers.Database.DBStoredProcedureNames.StoredProcedureNames.Columns.GetAllColumnsByUser);
                command.AddParameter(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(99861),DatabaseParameterFieldType.Integer,user.IDSystem);
                command.AddParameter(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(97680),DatabaseParameterFieldType.Integer,user.ID);
                IDatabaseRows rows=command.ExecuteQuery();
                int rowCount=rows.CountRows();
                for(int i=0;i<rowCount;i++) 
                {
                    MBSectionUserColumnsSetting setting=new MBSectionUserColumnsSetting();
                    setting.GetData(context,user,rows.GetInteger(0),rows.GetBytes(1));
                    ColumnsSettings.Add(setting);
                    rows.NextRow();
                }
                rows.Close();
            }
        }
        /// <summary>
        /// Saves the settings in list order; each one may skip itself because its bytes are empty
        /// or its list is excluded.
        /// </summary>
        public void SaveData(MBContext context,User user)
        {
            for(int i=0;i<ColumnsSettings.Count;i++) 
            {
                ColumnsSettings[i].SaveData(context,user);
            }
        }
    }
}
