/*
 * Reads the v1.1 door layout: everything the v1.0 class reads, then one integer giving the planned
 * cylinder quantity.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Doors
{
    /// <summary>
    /// Doors section (Level 1) - Doors v1.1
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Doors, 1, 1)]
    public class SGUFISectionDoors_1_1 : SGUFISectionDoors_1_0
    {
        #region Fields

        private int _qtyCylsPlanned;                            // Quantity planned             int


        #endregion

        #region Constructors

        public SGUFISectionDoors_1_1()
            : base()
        { }
        #endregion
    
        #region Properties 
        
        public int QtyCylsPlanned
        {
            get { return _qtyCylsPlanned; }
            set { _qtyCylsPlanned = value; }
        }

        #endregion
    
        #region ISGUFISectionData Members
        
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            
            // The base read runs first because the stream is sequential and the new integer
            // follows the v1.0 fields. If CanReadMoreFields rejects 1.1, QtyCylsPlanned keeps its
            // default of 0.
            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))  return;
            QtyCylsPlanned = reader.ReadInteger();              // int
        }
        #endregion
    }
}
