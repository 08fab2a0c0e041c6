namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Adds the electronic key and C-Key counters to [systemCounters].[SystemCounters], which the
    /// system counter procedures of steps 1120, 1121, 1124 and 1125 write and the program reads.
    /// </summary>
    [DBUpdateInformation(1100, "Add NextIDElectronicKey and NextIDCKey to the SystemCounters Table")]
    public class DBUpdate_1100 : DBUpdateBase
    {
        public DBUpdate_1100()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("ALTER TABLE [systemCounters].[SystemCounters] ADD [NextIDElectronicKey] INT NOT NULL DEFAULT(0), [NextIDCKey] INT NOT NULL DEFAULT(0)").Execute();
        }
    }
}
