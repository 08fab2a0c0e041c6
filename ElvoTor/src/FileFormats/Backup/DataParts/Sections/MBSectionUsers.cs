/*
 * Moves a system's users between the data model and this XML section. GetData adds one
 * MBSectionUser per user of the system. SaveData asks each listed user to restore itself, passing
 * the backup header along.
 */
using ElvoTor.DataModel;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("Users")]
    public class MBSectionUsers : ElvoTor.FileFormats.Backup.DataParts.Base.MBDataPart
    {
        private List<ElvoTor.FileFormats.Backup.DataParts.Sections.MBSectionUser> _Users;

        #region Constructor
        public MBSectionUsers()
        {
            Users = new List<MBSectionUser>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Entries serialize as repeated User elements directly under the Users root.
        /// </summary>
        [XmlElement("User")]
        public List<ElvoTor.FileFormats.Backup.DataParts.Sections.MBSectionUser> Users
        {
            get { return _Users; }
            set { _Users = value; }
        }
        #endregion

        #region Public Methods
        public void GetData(MBContext context, int idSystem)
        {
            System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.User> users = UsersTransceiver.GetUsersBySystem(idSystem);
            int count = users.Count;

            for (int i = 0; i < count; i++)
            {
                ElvoTor.DataModel.User user = users[i];
                
                // The list is appended to and never cleared, so a second GetData call on one
                // instance repeats every user.
                MBSectionUser mbUser = new MBSectionUser();
                mbUser.GetData(context, user);
                Users.Add(mbUser);
            }
        }

        public void SaveData(MBContext context, int idSystem, MBHeader header)
        {
            int count = Users.Count;

            for (int i = 0; i < count; i++)
            {
                // Users restore in list order, each receiving the same idSystem and header.
                Users[i].SaveData(context, idSystem, header);
            }
        }
        #endregion
    }
}
