/*
 * Provides the cylinder procedure names. Each property concatenates the base class's Schema with a
 * fixed procedure name at the moment it is read, and no value is stored here.
 */
#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the cylinder procedure names. Each is the schema text joined directly onto the procedure name.
  /// </summary>
  public class CylindersStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// Hands the schema to the base unchanged, with no validation or separator added.
    /// </summary>
    public CylindersStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetCylindersBySystem =>
      Schema + $@"getCylindersBySystem";

    public string CreateCylinder =>
      Schema + $@"createCylinder";

    public string UpdateCylinder =>
      Schema + $@"updateCylinder";

    /// <summary>
    /// This name is separate from UpdateCylinder, and the two resolve to different procedures.
    /// </summary>
    public string UpdateCylinderExternalID =>
      Schema + $@"updateCylinderExternalID";

    public string DeleteCylindersBySystem =>
      Schema + $@"deleteCylindersBySystem";

    public string DeleteCylinder =>
      Schema + $@"deleteCylinder";

    public string MoveCylinders =>
      Schema + $@"moveCylinders";

    /// <summary>
    /// With a schema of "S." this reads "S.moveCylindersInversed". It is a different procedure name
    /// from MoveCylinders, not an option on it.
    /// </summary>
    public string MoveCylindersInversed =>
      Schema + $@"moveCylindersInversed";

    #endregion
  }
}
