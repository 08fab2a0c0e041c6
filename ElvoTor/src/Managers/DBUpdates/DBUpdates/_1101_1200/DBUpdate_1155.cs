/*
 * Redefines keyGroups.UpdateKeyGroup. It now sets a key group's name and its KeyLine, taken from
 * @idKeyLine, and clears the group's KeyGroupRelationship rows when @transponders is an empty
 * string.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1155,
        "Change procedure update key group to add id key line")]
    public class DBUpdate_1155 : DBUpdateBase
    {

        public DBUpdate_1155()
        {

        }

        public override void Execute(
            IDatabaseConnection connection) 
        {
            // @transponders defaults to NULL, and NULL = '' is not true, so only an explicit empty
            // string deletes relationships; any other value leaves them as they are. The UPDATE
            // touches only the row with the given id.
            int rowsAffected = connection.CreateQuery(
                @"
                    ALTER PROCEDURE [keyGroups].[UpdateKeyGroup]
                        @id int,
                        @name varchar(100),
	                    @idKeyLine int,
                        @transponders varchar(MAX) = null
                    AS
                    UPDATE keyGroups.KeyGroup
                    SET [name] = @name, [KeyLine] = @idKeyLine
                    WHERE id = @id

                    IF @transponders = ''
                    BEGIN
                        DELETE FROM [keyGroups].[KeyGroupRelationship]
                        WHERE keyGroup = @id
                    END
                "
                ).Execute();
        }
    }
}
