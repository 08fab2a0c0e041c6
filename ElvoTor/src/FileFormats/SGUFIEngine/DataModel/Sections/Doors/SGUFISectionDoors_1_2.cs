/*
 * Reads the v1.2 door layout by running the v1.1 read, which itself runs the v1.0 read, then
 * reading one boolean into PickMarked.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Doors
{
    /// <summary>
    /// Doors section (Level 1) - Doors v1.2
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Doors, 1, 2)]
    public class SGUFISectionDoors_1_2 : SGUFISectionDoors_1_1
    {
        #region Fields

        private bool _pickMarked;                               // DoorPicDeleted               bool

        #endregion

        #region Constructors

        public SGUFISectionDoors_1_2()
            : base()
        { }
        #endregion
    
        #region Properties 
        
        public bool PickMarked
        {
            get { return _pickMarked; }
            set { _pickMarked = value; }
        }

        #endregion
    
        #region ISGUFISectionData Members
        
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            
            // The flag sits after every v1.1 value in the stream, so it can only be read once the
            // base read has consumed them. If CanReadMoreFields rejects 1.2, the method stops and
            // PickMarked stays false.
            if (!CanReadMoreFields(new SGUFIVersion(1, 2)))  return;
            // --- Read: SGUFISectionDoors v1.2
            PickMarked = reader.ReadBoolean();                  // bool
        }
        #endregion
    }
}
