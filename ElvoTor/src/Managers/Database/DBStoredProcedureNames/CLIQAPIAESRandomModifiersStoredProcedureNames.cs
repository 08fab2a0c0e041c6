#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the random-modifier procedure names. Each is built as the schema plus the procedure, rebuilt on each read.
  /// </summary>
  public class CLIQAPIAESRandomModifiersStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema string is forwarded to the base class as given.
    /// </summary>
    public CLIQAPIAESRandomModifiersStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetRandomModifiersBySystem =>
      Schema + $@"getRandomModifiersBySystem";

    public string CreateRandomModifier =>
      Schema + $@"createRandomModifier";

    /// <summary>
    /// Removes all random modifiers of one system. Single-row fetch is available, single-row delete
    /// is not.
    /// </summary>
    public string DeleteRandomModifiersBySystem =>
      Schema + $@"deleteRandomModifiersBySystem";

    public string GetRandomModifier =>
      Schema + $@"getRandomModifier";

    #endregion
  }
}
