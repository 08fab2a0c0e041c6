/*
 * Builds stored procedure names for per-user column records by putting the base class's Schema
 * text, unchanged, in front of each bracketed procedure name.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames;

public class ColumnsStoredProcedureNames(string schema) : StoredProcedureNamesBase(schema)
{
    public string CreateUserColumns => Schema + "[CreateUserColumns]";
    public string DeleteColumnsByUser => Schema + "[DeleteColumnsByUser]";
    public string GetColumnsByUser => Schema + "[GetColumnsByUser]";
    public string GetAllColumnsByUser => Schema + "[GetAllColumnsByUser]";
    public string UpdateUserColumns => Schema + "[UpdateUserColumns]";
    /// <summary>
    /// Returns the procedure DeleteUserColumnsBySystem, whose name differs from this property's
    /// name.
    /// </summary>
    public string DeleteColumnsBySystem => Schema + "[DeleteUserColumnsBySystem]";
}
