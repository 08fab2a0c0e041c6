/*
 * Redefines [persons].[CreatePerson] so that @Title is taken as VARCHAR(25), matching the column
 * type set by update 1035. The procedure is left alone when update 745 is reported as applied.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Change Stored Procedure [persons].[CreatePerson] to handle Title as VarChar
    /// </summary>
    [DBUpdateInformation(1036, "Change Stored Procedure [persons].[CreatePerson] to handle Title as VarChar")]
    public class DBUpdate_1036 : DBUpdateBase
    {
        /// <summary>
        /// Update number checked with IsDBUpdateApplied before the procedure is altered.
        /// </summary>
        private const int m_version = 745;

        public DBUpdate_1036()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int targetVersion = DBUpdate_1036.m_version;

            // When this returns true, Execute returns before the ALTER.
            if (ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(targetVersion, connection))
            {
                return;
            }

            #region [SQL CreatePerson]

            // Column and VALUES lists are paired by position. @personKeyID is an output parameter
            // set from SCOPE_IDENTITY(). A title longer than 25 characters is cut to that length
            // when it is bound to @Title. Photo and Suffix are not part of this definition.
            string SQL = "ALTER PROCEDURE [persons].[CreatePerson] (@personKeyID INT out, @IDSystem INT, @CID INT, @Title VARCHAR(25), @FirstName NVARCHAR(50), @Initials NVARCHAR(5), @Name NVARCHAR(150), @PhoneNo VARCHAR(35), @Address VARCHAR(50), @City VARCHAR(30), @Email VARCHAR(100), @Locked BIT, @DateTime DATETIME, @DateUntil DATETIME, @ShowWarnings BIT, @Version BIGINT, @Comment VARCHAR(1024))" +
            "AS BEGIN INSERT INTO persons (IDSystem, CID, Title, FirstName, Initials, Name, PhoneNo, Address, City, Email, Locked, [DateTime], DateUntil, ShowWarnings, Version, Comment) VALUES (@IDSystem, @CID, @Title, @FirstName, @Initials, @Name, @PhoneNo, @Address, @City, @Email, @Locked, @DateTime, @DateUntil, @ShowWarnings, @Version, @Comment) SET @personKeyID = SCOPE_IDENTITY() END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
