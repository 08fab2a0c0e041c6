using System;

namespace ElvoTor.Managers.DBUpdates.DataModel
{
    public class DBUpdateInfo : IComparable<DBUpdateInfo>
    {
        #region Constructors

        public DBUpdateInfo(int id, string description, string typeFullName)
        {
            this.ID = id;
            this.Description = description;
            this.TypeFullName = typeFullName;
        }

        #endregion

        #region Properties

        public int ID { get; private set; }

        public string Description { get; private set; }

        public string TypeFullName { get; private set; }

        #endregion



        public int CompareTo(DBUpdateInfo other)
        {
            return this.ID.CompareTo(other.ID);
        }
    }
}
