using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2501_2600
{
    /// <summary>
    /// Updates 227 to 229 read the C-Keys of a user through the table [cKeys_X_User].[CKeys_X_User],
    /// which update 230 drops; since update 418 each user holds its C-Key in [dbo].[Users].[IDCKey].
    /// The three procedures keep their parameters and read the C-Keys through it.
    /// </summary>
    [DBUpdateInformation(2512, "Change the stored procedures [cKeys].[GetCKeysBySystemAndUser], [GetCKeysByUser] and [GetCKeysAssignedToUsersBySystem] to read the C-Key of each user")]
    public class DBUpdate_2512 : DBUpdateBase
    {
        public DBUpdate_2512()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            foreach (string procedure in Procedures)
            {
                connection.CreateQuery(procedure).Execute();
            }
        }

        private static readonly string[] Procedures =
        {
            @"ALTER PROCEDURE [cKeys].[GetCKeysBySystemAndUser]
(
    @Search NVARCHAR(500),
    @IDSystem NVARCHAR(50),
    @IDUser NVARCHAR(50),
    @OrderFieldId INT,
    @OrderFieldDescription NVARCHAR(20),
    @PageNumber INT,
    @RowsPerPage INT
)
AS
BEGIN
    SET NOCOUNT ON;
    IF(@IDSystem = '') SET @IDSystem = NULL;
    SELECT c.*
    FROM [cKeys].[CKeys] c
    INNER JOIN [dbo].[Users] u ON u.[IDSystem] = c.[IDSystem] AND u.[IDCKey] = c.[ID]
    WHERE u.[ID] = @IDUser
      AND (@IDSystem = c.[IDSystem] OR @IDSystem IS NULL)
      AND (@Search = '' OR c.[Name] LIKE '%' + @Search + '%')
    ORDER BY
      CASE WHEN @OrderFieldDescription = 'DESC' THEN c.[ID] END DESC,
      c.[ID] ASC
    OFFSET @RowsPerPage * @PageNumber ROWS
    FETCH NEXT @RowsPerPage ROWS ONLY;
END",
            @"ALTER PROCEDURE [cKeys].[GetCKeysByUser]
(
    @IDUser NVARCHAR(50),
    @IDSystem NVARCHAR(50)
)
AS
BEGIN
    SET NOCOUNT ON;
    IF(@IDSystem = '') SET @IDSystem = NULL;
    SELECT c.*
    FROM [cKeys].[CKeys] c
    INNER JOIN [dbo].[Users] u ON u.[IDSystem] = c.[IDSystem] AND u.[IDCKey] = c.[ID]
    WHERE u.[ID] = @IDUser
      AND (@IDSystem = c.[IDSystem] OR @IDSystem IS NULL);
END",
            @"ALTER PROCEDURE [cKeys].[GetCKeysAssignedToUsersBySystem]
(
    @Search NVARCHAR(500),
    @IDSystem NVARCHAR(50),
    @OrderFieldId INT,
    @OrderFieldDescription NVARCHAR(20),
    @PageNumber INT,
    @RowsPerPage INT
)
AS
BEGIN
    SET NOCOUNT ON;
    IF(@IDSystem = '') SET @IDSystem = NULL;
    SELECT c.*
    FROM [cKeys].[CKeys] c
    WHERE EXISTS (SELECT 1 FROM [dbo].[Users] u WHERE u.[IDSystem] = c.[IDSystem] AND u.[IDCKey] = c.[ID])
      AND (@IDSystem = c.[IDSystem] OR @IDSystem IS NULL)
      AND (@Search = '' OR c.[Name] LIKE '%' + @Search + '%')
    ORDER BY
      CASE WHEN @OrderFieldDescription = 'DESC' THEN c.[ID] END DESC,
      c.[ID] ASC
    OFFSET @RowsPerPage * @PageNumber ROWS
    FETCH NEXT @RowsPerPage ROWS ONLY;
END"
        };
    }
}
