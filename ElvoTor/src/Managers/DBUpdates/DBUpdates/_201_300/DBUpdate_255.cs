namespace ElvoTor.Managers.DBUpdates.DBUpdates._201_300
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Adds to the configuration the company data fields that the program keeps and update 461's
    /// procedure writes, beside those of update 205; they are nullable, so the configuration row
    /// gets NULL in each of them.
    /// </summary>
    [DBUpdateInformation(255, "Add the company data fields the program uses to the Configuration table")]
    public class DBUpdate_255 : DBUpdateBase
    {
        public DBUpdate_255()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(@"ALTER TABLE [configuration].[Configuration] ADD [CompanyDataName] NVARCHAR(50) NULL, [CompanyDataAddress] NVARCHAR(50) NULL,
    [CompanyDataZipCode] NVARCHAR(10) NULL, [CompanyDataCity] NVARCHAR(30) NULL, [CompanyDataProvince] NVARCHAR(30) NULL, [CompanyDataCountry] NVARCHAR(30) NULL,
    [CompanyDataPhone] NVARCHAR(35) NULL, [CompanyDataEmail] NVARCHAR(100) NULL, [CompanyDataLogo] VARBINARY(MAX) NULL").Execute();
        }
    }
}
