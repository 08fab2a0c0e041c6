/*
 * Redefines the cylinder group creation procedure so that @IDExternal is VARCHAR(36), matching the
 * column after update 730.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(731, "Change Stored Procedure [cylinderGroups].[CreateCylinderGroup] to handle ExternalID as VarChar")]
    public class DBUpdate_731 : DBUpdateBase
    {
        /// <summary>
        /// All eight parameters are required and fill the eight inserted columns one to one, by
        /// position. Both IDSystem and ID come from the caller, and no identity is returned.
        /// </summary>
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [cylinderGroups].[CreateCylinderGroup]
    @IDSystem INT, @ID INT, @IDExternal VARCHAR(36), @Name NVARCHAR(50), @CylinderQty INT, @Position INT, @Notes NVARCHAR(MAX), @AccessesIndex INT
AS
    INSERT INTO [cylinderGroups].[CylinderGroups] ([IDSystem], [ID], [IDExternal], [Name], [CylinderQty], [Position], [Notes], [AccessesIndex])
    VALUES (@IDSystem, @ID, @IDExternal, @Name, @CylinderQty, @Position, @Notes, @AccessesIndex);";

        public DBUpdate_731() { }

        public override void Execute(IDatabaseConnection connection)
        {
            int added = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }
}
