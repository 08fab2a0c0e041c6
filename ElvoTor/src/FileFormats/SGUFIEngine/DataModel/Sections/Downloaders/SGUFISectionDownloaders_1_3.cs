/*
 * Extends the v1.2 downloader layout with one short, ASICVersion. It is read after every field of
 * the v1.1 and v1.2 layouts, since each Read calls its base before adding its own values.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Downloaders
{
    /// <summary>
    /// Downloaders section (Level 1) - Downloaders v1.3
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Downloaders, 1, 3)]
    public class SGUFISectionDownloaders_1_3 : SGUFISectionDownloaders_1_2
    {
        #region Fields

        private short _asicVersion;

        #endregion

        #region Constructors

        public SGUFISectionDownloaders_1_3()
            : base()
        { }
        #endregion
    
        #region Properties 
        
        public short ASICVersion
        {
            get { return _asicVersion; }
            set { _asicVersion = value; }
        }

        #endregion
    
        #region ISGUFISectionData Members
        
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            
            // If CanReadMoreFields rejects 1.3, ASICVersion stays 0 while the fields read by the
            // base classes are kept.
            if (!CanReadMoreFields(new SGUFIVersion(1, 3)))   return;
            // --- Read: SGUFISectionDownloaders v1.3
            ASICVersion = reader.ReadShort();                   // short
        }
        #endregion
    }
}
