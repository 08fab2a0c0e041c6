#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the person procedure names. Each is the schema text immediately followed by the procedure name.
  /// </summary>
  public class PersonsStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema is passed through to the base class unchanged.
    /// </summary>
    public PersonsStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetPersonsBySystem =>
      Schema + $@"getPersonsBySystem";

    public string CreatePerson =>
      Schema + $@"createPerson";

    public string UpdatePerson =>
      Schema + $@"updatePerson";

    /// <summary>
    /// Deletes one person by ID. The per-system delete below removes them all.
    /// </summary>
    public string DeletePersonByID =>
      Schema + $@"deletePersonByID";

    public string DeletePersonsBySystem =>
      Schema + $@"deletePersonsBySystem";

    #endregion
  }
}
