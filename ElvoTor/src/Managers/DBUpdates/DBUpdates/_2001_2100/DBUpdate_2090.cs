using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// Update WallPD certificate expiration date with the current value of the CLM certificate
    /// </summary>
    [DBUpdateInformation(2090, "Update WallPD certificate expiration date with the current value of the CLM certificate")]
    public class DBUpdate_2090 : DBUpdateBase
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public DBUpdate_2090()
      {
      }

      /// <summary>
      /// Executes the database update
      /// </summary>
      /// <param name="connection">The connection to the database</param>
      public override void Execute(IDatabaseConnection connection)
      {
        // If a certificate have been upload
        string[] certificateFiles = Directory.GetFiles(ServiceLocator.Current.GetService<ILocationManager>().GetRemoteCertificatesLocation(), "cliq-database.pfx");
        // Without a certificate file the new column stays NULL for every remote PD row.
        if (certificateFiles.Length > 0)
        {
          // This matches the certificate reading in update 2087: empty password, and the expiry
          // string is parsed with the current culture.
          DateTime expirationDate = DateTime.Parse(new X509Certificate2(certificateFiles[0], "").GetExpirationDateString());

          // Update all PDs
          var query = connection.CreateQuery("update [remotePDs].[RemotePDsTable] set [WallPDCertificateExpirationDate] = @WallPDCertificateExpirationDate");

          // Every remote PD row is written, whatever its type, although the stored procedures only
          // maintain this column for type 1.
          var parameter = query.AddParameter("WallPDCertificateExpirationDate", DatabaseParameterFieldType.DateTime, expirationDate);
          int ret = query.Execute();
        }
      }
    }
}
