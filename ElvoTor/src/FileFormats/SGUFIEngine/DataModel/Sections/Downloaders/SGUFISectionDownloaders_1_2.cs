/*
 * Extends the v1.1 downloader layout with two values read after all of its fields: an integer
 * IDDownloader and a string IUID. The v1.3 class builds on this one in the same way.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Downloaders
{
    /// <summary>
    /// Downloaders section (Level 1) - Downloaders v1.2
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Downloaders, 1, 2)]
    public class SGUFISectionDownloaders_1_2 : SGUFISectionDownloaders_1_1
    {
        #region Fields

        private int _iDDownloader;                           
        private string _iUID;                                   

        #endregion

        #region Constructors

        public SGUFISectionDownloaders_1_2()
            : base()
        { }
        #endregion
    
        #region Properties 
        
        public int IDDownloader
        {
            get { return _iDDownloader; }
            set { _iDDownloader = value; }
        }

        public string IUID
        {
            get { return _iUID; }
            set { _iUID = value; }
        }

        #endregion
    
        #region ISGUFISectionData Members
        
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            
            // If CanReadMoreFields rejects 1.2, the v1.1 values stay as read, IDDownloader stays 0
            // and IUID stays null.
            if (!CanReadMoreFields(new SGUFIVersion(1, 2)))   return;
            // --- Read: SGUFISectionDownloaders v1.2
            IDDownloader = reader.ReadInteger();                // int
            // The string must be read after the integer, matching their order in the stream.
            IUID = reader.ReadString();                         // string
        }
        #endregion
    }
}
