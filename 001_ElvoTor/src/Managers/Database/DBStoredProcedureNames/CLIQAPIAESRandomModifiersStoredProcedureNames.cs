#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the random-modifier procedure names. Each is built as the schema plus the
  /// "dbo."-qualified procedure, rebuilt on each read.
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
      Schema + $@"dbo.getRandomModifiersBySystem";

    public string CreateRandomModifier =>
      Schema + $@"dbo.createRandomModifier";

    /// <summary>
    /// Removes all random modifiers of one system. Single-row fetch is available, single-row delete
    /// is not.
    /// </summary>
    public string DeleteRandomModifiersBySystem =>
      Schema + $@"dbo.deleteRandomModifiersBySystem";

    public string GetRandomModifier =>
      Schema + $@"dbo.getRandomModifier";

    #endregion
  }
}
