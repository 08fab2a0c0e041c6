/*
 * Returns the mechanical-key procedure names. Each property concatenates the base class's Schema
 * with a fixed procedure name, and a new string is built on each read.
 */
#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the mechanical-key procedure names. Each is the schema text followed directly by the procedure name.
  /// </summary>
  public class MechanicalKeysStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// Passes the schema to the base untouched, with no separator inserted.
    /// </summary>
    public MechanicalKeysStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetMechanicalKeysBySystem =>
      Schema + $@"getMechanicalKeysBySystem";

    public string CreateMechanicalKey =>
      Schema + $@"createMechanicalKey";

    public string UpdateMechanicalKey =>
      Schema + $@"updateMechanicalKey";

    public string DeleteMechanicalKeysBySystem =>
      Schema + $@"deleteMechanicalKeysBySystem";

    public string CountMechanicalKeysByPerson =>
      Schema + $@"countMechanicalKeysByPerson";

    /// <summary>
    /// Deletes by a single key, as opposed to DeleteMechanicalKeysBySystem. With a schema of "S."
    /// this reads "S.deleteMechanicalKey".
    /// </summary>
    public string DeleteMechanicalKey =>
      Schema + $@"deleteMechanicalKey";

    #endregion
  }
}
