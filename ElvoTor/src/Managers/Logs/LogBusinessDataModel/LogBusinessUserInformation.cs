/*
 * Carries a user's numeric ID and username for a business log message, and ToString writes them as
 * a "<UserInfo>" section. Only the header and the ID are written, each followed by
 * Environment.NewLine; Username is stored but does not appear in the text.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Managers.Logs.LogBusinessDataModel.Base;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Utils.DependencyInjection;

using System;
using System.Text;

namespace ElvoTor.Managers.Logs.LogBusinessDataModel
{
    public class LogBusinessUserInformation
    {

        #region Attributes

        private const string KHeader = "<UserInfo>";
        private int _id;
        private string _username;

        #endregion

        #region Constructor

        /// <summary>
        /// ID defaults to 0, and ToString still prints it, because no ID value is treated as unset.
        /// </summary>
        public LogBusinessUserInformation()
        {
            ID = 0;
            Username = "";
        }

        public LogBusinessUserInformation(int id, string username)
        {
            ID = id;
            Username = username;
        }

        #endregion

        #region Getter and Setter

        public int ID { get => _id; set => _id = value; }

        public string Username { get => _username; set => _username = value; }

        #endregion

        #region Methods

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(KHeader);
            sb.Append(Environment.NewLine);
            sb.Append(ID.ToString());
            sb.Append(Environment.NewLine);

            return sb.ToString();
        }

        #endregion
    }
}
