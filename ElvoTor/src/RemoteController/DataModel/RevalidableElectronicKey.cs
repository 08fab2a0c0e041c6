/*
 * Describes one electronic key that can be revalidated. AACode, MKS, FCode, GR and UID describe
 * the key, while EndRevalidation, WallPDTransactionID and RevalidationCommand carry one
 * revalidation. All eight values are plain settable properties, and nothing ties them together or
 * checks them. One constructor fills neutral defaults and the other sets every property at once.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.CLIQ;
using System;

namespace ElvoTor.RemoteController.DataModel
{
    public class RevalidableElectronicKey
    {
        private CLIQAACode _aacode;
        private string _mks;
        private CLIQAPIFCode _fcode;
        private int _gr;
        private int _uid;
        private DateTime _endRevalidation;
        private string _wallPDTransactionID;
        private string _revalidationCommand;

        /// <summary>
        /// Defaults use the None member of both code enums, zero for GR and UID, empty strings and
        /// DateTime.MinValue, so an unfilled instance holds no null strings.
        /// </summary>
        public RevalidableElectronicKey()
        {
            AACode = CLIQAACode.None;
            MKS = "";
            FCode = CLIQAPIFCode.None;
            GR = 0;
            UID = 0;
            EndRevalidation = DateTime.MinValue;
            WallPDTransactionID = "";
            RevalidationCommand = "";
        }
        /// <summary>
        /// Copies each argument straight into its property with no null or range check, so a null
        /// string passed in stays null.
        /// </summary>
        public RevalidableElectronicKey(CLIQAACode aaCode,string mks, CLIQAPIFCode fCode, int gr, int uid, DateTime endRevalidation, string wallPDTransactionID, string revalidationCommand)
        {
            AACode = aaCode;
            MKS = mks;
            FCode = fCode;
            GR = gr;
            UID = uid;
            EndRevalidation = endRevalidation;
            WallPDTransactionID = wallPDTransactionID;
            RevalidationCommand = revalidationCommand;
        }

        public CLIQAACode AACode
        {
            get => _aacode;
            set => _aacode = value;
        }

        public string MKS
        {
            get => _mks;
            set => _mks = value;
        }

        public CLIQAPIFCode FCode
        {
            get => _fcode;
            set => _fcode = value;
        }
        /// <summary>
        /// Group
        /// </summary>
        public int GR
        {
            get => _gr;
            set => _gr = value;
        }
        /// <summary>
        /// Unique ID
        /// </summary>
        public int UID
        {
            get => _uid;
            set => _uid = value;
        }
        /// <summary>
        /// When the revalidation command is valid until
        /// </summary>
        public DateTime EndRevalidation
        {
            get => _endRevalidation;
            set => _endRevalidation = value;
        }

        public string WallPDTransactionID
        {
            get => _wallPDTransactionID;
            set => _wallPDTransactionID = value;
        }
        /// <summary>
        /// Contains the CLIQ API revalidation command to send directly to the key
        /// </summary>
        public string RevalidationCommand
        {
            get => _revalidationCommand;
            set => _revalidationCommand = value;
        }
    }
}
