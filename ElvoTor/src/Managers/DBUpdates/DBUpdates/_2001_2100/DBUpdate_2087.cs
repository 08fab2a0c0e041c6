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
    /// Update certificate expiration date if it already exists
    /// </summary>
    [DBUpdateInformation(2087, "Update certificate expiration date if it already exists")]
    public class DBUpdate_2087 : DBUpdateBase
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public DBUpdate_2087()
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
        // When no certificate file is present the update does nothing and the expiration date
        // column keeps its current value.
        if (certificateFiles.Length > 0)
        {
          // The certificate is opened with an empty password, and its expiry string is parsed with
          // the current culture, so the stored date depends on the machine's regional settings.
          DateTime expirationDate = DateTime.Parse(new X509Certificate2(certificateFiles[0], "").GetExpirationDateString());

          // Update all PDs
          var query = connection.CreateQuery("update [configuration].[ConfigurationTable] set [RemotePDsCertificateExpirationDate] = @RemotePDsCertificateExpirationDate");

          // There is no WHERE clause, so every configuration row gets the same expiration date.
          var parameter = query.AddParameter("RemotePDsCertificateExpirationDate", DatabaseParameterFieldType.DateTime, expirationDate);
          int ret = query.Execute();
        }
      }
    }
}
