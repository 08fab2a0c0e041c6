/*
 * Redefines [persons].[CreatePerson] to insert the Suffix column added by update 1039. The
 * procedure is left untouched when update 749 is reported as applied.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Change Stored Procedure [persons].[CreatePerson] to handle new field Suffix
    /// </summary>
    [DBUpdateInformation(1040, "Change Stored Procedure [persons].[CreatePerson] to handle new field Suffix")]
    public class DBUpdate_1040 : DBUpdateBase
    {
        /// <summary>
        /// Update number passed to IsDBUpdateApplied. A true result skips the ALTER.
        /// </summary>
        private const int m_version = 749;

        public DBUpdate_1040()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int targetVersion = DBUpdate_1040.m_version;

            // The check and the ALTER share one connection.
            if (ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(targetVersion, connection))
            {
                return;
            }

            #region [SQL CreatePerson]

            // @Suffix is the last parameter, after @Comment, so callers that pass arguments by
            // position must append it there. Longer values are cut to 20 characters when they are
            // bound. @personKeyID is set from SCOPE_IDENTITY() after the INSERT.
            string SQL = "ALTER PROCEDURE [persons].[CreatePerson] (@personKeyID INT out, @IDSystem INT, @CID INT, @Title VARCHAR(25), @FirstName NVARCHAR(50), @Initials NVARCHAR(5), @Name NVARCHAR(150), @PhoneNo VARCHAR(35), @Address VARCHAR(50), @City VARCHAR(30), @Email VARCHAR(100), @Locked BIT, @DateTime DATETIME, @DateUntil DATETIME, @ShowWarnings BIT, @Version BIGINT, @Comment VARCHAR(1024), @Suffix VARCHAR(20))" +
            "AS BEGIN INSERT INTO persons (IDSystem, CID, Title, FirstName, Initials, Name, PhoneNo, Address, City, Email, Locked, [DateTime], DateUntil, ShowWarnings, Version, Comment, Suffix) VALUES (@IDSystem, @CID, @Title, @FirstName, @Initials, @Name, @PhoneNo, @Address, @City, @Email, @Locked, @DateTime, @DateUntil, @ShowWarnings, @Version, @Comment, @Suffix) SET @personKeyID = SCOPE_IDENTITY() END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
