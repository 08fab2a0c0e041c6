/*
 * Describes a backup file's header: identifier, type, version, MKS value, backup time and company
 * code. The constructor starts each one at an empty, zero, current-time or generic value.
 */
using ElvoTor.CLIQApi.Types;
using System;

namespace ElvoTor.FileFormats.Backup.DataParts
{
    public class MBHeader
    {
        public MBHeader()
        {
            FileID = "";
            FileType = 0;
            FileVersion = 0;
            // Uses local time rather than UTC, stamped when the header is created.
            BackupDateTime = DateTime.Now;
            MKS = "";
            AACode = CLIQAPIAACompany.Generic;
        }

        #region MBHeader Members

        public string FileID { get; set; }
        public int FileType { get; set; }
        public int FileVersion { get; set; }
        public string MKS{ get; set; }
        public DateTime BackupDateTime{ get; set; }
        public CLIQAPIAACompany AACode { get; set; }
        #endregion
    }
}
